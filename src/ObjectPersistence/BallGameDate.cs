/*
 * Holds a game-calendar date as plain Day, Month and Year fields, where Year counts from BaseYear,
 * so DateTime conversions add or subtract BaseYear and YearActual gives the calendar year. A date
 * can be packed into one int with year, month and day as decimal digit groups. Dates are compared
 * field by field, advanced one day at a time across month and year ends using the fixed
 * month-length table, and formatted with short month names. Month is used as a 1-based index into
 * both tables, so a value outside 1..12 makes those lookups throw.
 */
using System;

namespace ObjectPersistence
{
	public class BallGameDate
	{
		private static readonly int[] lengthsOfMonths =
		{
			31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31
		};
		private static readonly string[] monthNames =
		{
			"Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"
		};

		/// <summary>
		/// These fields are public and mutable; callers such as object initialisers set them
		/// directly, with no range check.
		/// </summary>
		public int Day, Month, Year;

		readonly int BaseYear = 2012;

		public int YearActual
		{
			get { return this.Year + BaseYear; }
		}

		public BallGameDate()
		{
			Day = 1;
			Month = 1;
			// Year 1 is one year after BaseYear, so YearActual here is 2013.
			Year = 1;
		}
		
		public BallGameDate(BallGameDate date) : this(date.Day, date.Month, date.Year) {}

		public BallGameDate(int day, int month, int year)
		{
			this.Day = day;
			this.Month = month;
			this.Year = year;
		}
		
		public BallGameDate(int compactDate)
		{
			FromInt(compactDate);
		}
		
		public BallGameDate(DateTime date)
		{
			this.Day = date.Day;
			this.Month = date.Month;
			this.Year = date.Year - BaseYear;
		}

		public void Copy(BallGameDate date)
		{
			this.Day = date.Day;
			this.Month = date.Month;
			this.Year = date.Year;
		}

		/// <summary>
		/// Reverses the ToInt packing. Year 3, month 7, day 15 packs to 30715, and here 30715 % 100
		/// = 15, (30715 / 100) % 100 = 7 and 30715 / 10000 = 3. The round trip only holds while
		/// Month and Day stay below 100.
		/// </summary>
		public void FromInt(int compactDate)
		{
			this.Day = compactDate % 100;
			this.Month = (compactDate / 100) % 100;
			this.Year = compactDate / 10000;
		}
		
		public int ToInt()
		{
			return ((this.Year * 10000) + (this.Month * 100) + Day);
		}

		/// <summary>
		/// Returns 1, -1 or 0 by comparing Year, then Month, then Day; GreaterThan and LessThan use
		/// the same order.
		/// </summary>
		public int CompareTo(BallGameDate date)
		{
			int compareResult = 0;
			
			if (this.Year > date.Year)
			{
				compareResult = 1;
			}
			else if (this.Year < date.Year)
			{
				compareResult = -1;
			}
			else if (this.Month > date.Month)
			{
				compareResult = 1;
			}
			else if (this.Month < date.Month)
			{
				compareResult = -1;
			}
			else if (this.Day > date.Day)
			{
				compareResult = 1;
			}
			else if (this.Day < date.Day)
			{
				compareResult = -1;
			}

			return compareResult;
		}
		
		public bool GreaterThan(BallGameDate date)
		{
			if(this.Year == date.Year)
			{
				if(this.Month == date.Month)
				{
					return this.Day > date.Day;
				}
				return this.Month > date.Month;
			}
			return this.Year > date.Year;
		}
		
		public bool LessThan(BallGameDate date)
		{
			if(this.Year == date.Year)
			{
				if(this.Month == date.Month)
				{
					return this.Day < date.Day;
				}
				return this.Month < date.Month;
			}
			return this.Year < date.Year;
		}
		
		public bool Equals(BallGameDate date)
		{
			return this.Year == date.Year && this.Month == date.Month && this.Day == date.Day;
		}
		
		public bool IsLeapYear()
		{

			bool isLeap = false;
			
			if ((this.Year % 400) == 0 || (this.Year % 100) == 0 || (this.Year % 4) == 0)
			{
				isLeap = true;
			}
			
			return isLeap;
		}
		
		public int DaysLeftInMonth()
		{
			int daysInMonth = lengthsOfMonths[Month - 1];
			if (Month == 2 && IsLeapYear()) { daysInMonth = 29; }
			return daysInMonth - Day - 1;
		}

		public void Advance()
		{
			int daysInMonth = lengthsOfMonths[Month - 1];
			// The leap length applies only while Day is exactly 28. So 28 Feb moves to 29 Feb, and
			// on 29 Feb daysInMonth stays 28, Day is not below it, and the date rolls over to 1
			// Mar.
			if(Month == 2 && Day == 28 && IsLeapYear())
			{
				daysInMonth = 29;
			}

			if (Day < daysInMonth)
			{
				Day++;
			}
			else
			{
				Day = 1;
				// After December, whose number equals the table length of 12, the date wraps to 1
				// Jan of the next Year.
				if(Month == lengthsOfMonths.Length)
				{
					Month = 1;
					Year++;
				}
				else
				{
					Month++;
				}

			}
		}

		/// <summary>
		/// Steps one day per iteration, so the cost grows with numberOfDays; zero or a negative
		/// count does nothing.
		/// </summary>
		public void Advance(int numberOfDays)
		{

			for(int x = 0; x < numberOfDays; x++)
				Advance();
			
		}
		
		/// <summary>
		/// Sets day and month directly, without changing Year or checking the day against the
		/// month's length.
		/// </summary>
		public void AdvanceToDate(int day, int month)
		{
			this.Day = day;
			this.Month = month;
		}
		
		public override string ToString()
		{
			string dateSuffix = Utilities.GetNumberSuffix(this.Day);
			return System.String.Format("{0} {1} YR{3}", monthNames[this.Month-1], this.Day, dateSuffix, this.Year);
		}
		
		public string ToMonthString()
		{
			string dateSuffix = Utilities.GetNumberSuffix(this.Day);
			return System.String.Format("{0} {1}", monthNames[this.Month-1], this.Day, dateSuffix);
		}
		
		public string ToYearString()
		{
			return String.Format("Year {0}", this.Year);
		}

		/// <summary>
		/// Adds BaseYear back; DateTime throws if the fields do not form a valid calendar date.
		/// </summary>
		public DateTime ToDateTime()
		{
			return new DateTime(Year + BaseYear, Month, Day);
		}
	}
}
