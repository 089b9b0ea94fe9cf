/*
 * Editor-created asset listing leaderboard entries, each pairing a LeaderboardAppId with a string
 * stored in plateformId.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "social_conf", menuName = "TORVEVIK/Social/New SocialPlatformConf")]
public class SocialPlatformConf : ScriptableObject
{
    public List<LeaderboardConf> leaderboards;
}

[System.Serializable]
public class LeaderboardConf
{
    public LeaderboardAppId appId;
    public string plateformId;
}
