/// <summary>
/// The reward button's states: a video to watch, nothing to offer, or a reward to claim.
/// </summary>
public enum RewardRegularState
{
    WATCH,
    OFF,
    CLAIM
}
