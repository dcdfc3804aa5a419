/*
 * Builds a fixed six-week month view of 42 CalendarItem cells and fills them from the game's
 * current date. Start creates the cells once and lets the UIGrid lay them out. Populate must run
 * after Start, since it writes into the cached array. Each Populate pass fills leading days from
 * the previous month, then the current month with today highlighted, then trailing days that count
 * on from 1.
 */
using UnityEngine;
using System;

public class CalendarGrid : MonoBehaviour {
    
    [SerializeField]
    private UILabel monthLabel;
    
    [SerializeField]
    private GameObject calendarItemPrefab;
    
    private static readonly int WeeksOnCalendar = 6;
    
    private static readonly int DaysPerWeek = 7;
    
    private UIGrid grid;
    
    private CalendarItem[] calendarItems = new CalendarItem[WeeksOnCalendar * DaysPerWeek];
    
    private void Start()
    {
        grid = GetComponent<UIGrid>();
        
        for (var i = 0; i < WeeksOnCalendar * DaysPerWeek; i++)
        {
            var obj = NGUITools.AddChild(gameObject, calendarItemPrefab);
            calendarItems[i] = obj.GetComponent<CalendarItem>();
            // Names run from 100_Day to 141_Day and are all three digits wide, so name order
            // matches creation order.
            obj.name = string.Format("{0:D3}_Day", i + 100);
        }
        
        grid.Reposition();
    }
    
    public void Populate()
    {
        var currentDate = ObjectPersistence.CYVERAGameState.Instance.CurrentDate;
        // The stored year is offset by 2012 to form the calendar year used for both dates.
        var currentDateTime = new DateTime(currentDate.Year + 2012, currentDate.Month, currentDate.Day);
        var displayDateTime = new DateTime(currentDate.Year + 2012, currentDate.Month, 1);
        var prevDisplayDateTime = displayDateTime.AddMonths(-1);
        
        monthLabel.text = currentDateTime.ToString("MMMM").ToUpper();
        
        int daysInMonth = DateTime.DaysInMonth(currentDateTime.Year, currentDateTime.Month);
        int daysInPrevMonth = DateTime.DaysInMonth(prevDisplayDateTime.Year, prevDisplayDateTime.Month);
        
        int dayOfFirst = (int)displayDateTime.DayOfWeek;
        
        int i = 0;
        // A month that starts on Sunday (0) gets 7 leading cells, so at least one previous-month
        // day always comes first. With at most 7 leading cells and 31 month cells, the 42 cells
        // always suffice.
        int dayOfWeek = dayOfFirst == 0 ? 7 : dayOfFirst;
        
        for (; i < dayOfWeek; i++)
        {
            // Example: a month starting on Wednesday (3) after a 30-day month fills cells 0 to 2
            // with 28, 29 and 30.
            calendarItems[i].SetInfo(null, -1, daysInPrevMonth - dayOfWeek + 1 + i);
        }
        
        for (; i - dayOfWeek < daysInMonth; i++)
        {
            calendarItems[i].SetInfo(null, 0, i - dayOfWeek + 1, i - dayOfWeek + 1 == currentDateTime.Day);
        }
        
        for (; i < WeeksOnCalendar * DaysPerWeek; i++)
        {
            // Trailing cells restart at 1, and monthOffset -1 dims them like the leading ones.
            calendarItems[i].SetInfo(null, -1, i - dayOfWeek - daysInMonth + 1);
        }
    }
}
