/*
 * Pairs a career stage number with its reward, parsed from an XML element's stage attribute and
 * cost data; the constructor clones the reward.
 */
using System.Xml.Linq;

namespace ObjectPersistence {
	public class CareerReward {
		public int stage;
		public Cost reward;

		public CareerReward(int stage, Cost reward)
		{
			this.stage = stage;
			this.reward = reward.Clone();
		}

		public static CareerReward FromXElement(XElement element)
		{
			int stage = int.Parse(element.Attribute("stage").Value);
			Cost reward = Cost.CreateCost(element);
			return new CareerReward(stage, reward);
		}
	}
}
