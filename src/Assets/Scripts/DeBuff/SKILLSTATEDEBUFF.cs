// Debuff types handed to DeBuff and checked by CPlayerData (1: earthquake, the player can't move).
public enum SKILLSTATEDEBUFF
{
	지진 = 1,
}
