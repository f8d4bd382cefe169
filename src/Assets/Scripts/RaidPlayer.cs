// One player of a real-time raid, as CRealTimeRaidManager counts them and the result screen (CUIRaidResult) ranks them.
public class RaidPlayer
{
    public string id;
    public string name;
    // the damage the player did to the raid boss
    public int score;

    public RaidPlayer(string id, string name)
    {
        this.id = id;
        this.name = name;
    }
}
