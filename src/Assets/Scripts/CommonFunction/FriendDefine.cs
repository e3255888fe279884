    /// <summary>
    /// Friend online award kinds, numbered from 1, which leaves 0 unnamed.
    /// </summary>
    public enum FriendOnlineAwardType
    {
        FRIEND_REWARD_RMB = 1,
        FRIEND_REWARD_MYSTICTONE,
        FRIEND_REWARD_GOLD,
    };
