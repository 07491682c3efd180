// Stand-in for the ironSource rewarded-video ad network: no ad is ever ready.
public static class RewardedVideoAdNetwork
{
    public static bool IsRewardedVideoAvailable(string placement)
    {
        return false;
    }
}
