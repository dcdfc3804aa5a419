namespace ObjectPersistence
{
	/// <summary>
	/// Store XML gives the type as a number, so the values are fixed.
	/// </summary>
	public enum EffectType
	{
		FormBoostEffect = 0,
		EnergyBoostEffect = 1,
		PlayerStateBoostEffect = 2,
		PlayerSkillBoostEffect = 3,
		PlayerSkillBuffEffect = 4,
		TeamSkillBuffEffect = 5,
		CareerScoreBoostEffect = 6,
		PreventDemotionEffect = 7,
		ExtraSpinEffect = 8,
		UnlockTrainingEffect = 9,
		BoostTrainingEffect = 10,
		ItemEffectivenessBoostEffect = 11,
		EquipmentPriceReductionEffect = 12,
		EnergyRegainIncreaseEffect = 13,
		TrainingFormIncreaseEffect = 14,
		EnergyLossReductionEffect = 15,
		TemporaryEnergyRegainInGameEffect = 16,
		CoinDoubler = 17,
		MLBuckDoubler = 18,
		CoinPurchase = 19,
		MLBuckPurchase = 20,
		EnergyOverloadEffect = 21
	}
}
