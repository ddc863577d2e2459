// Reward._rewardType codes as ints; the same numbers as ERewardType.
public static class REWARD
{
	public const int HEART = (int)ERewardType.HEART;
	public const int COIN = (int)ERewardType.COIN;
}
