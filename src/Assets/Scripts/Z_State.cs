// States of the small spiders (CSmallSpider, CSmallSpider_Advance).
public enum Z_State
{
	/// <summary>
	/// Values run 0 to 3 in this order.
	/// </summary>
	Idle,
	Conugate,
	Hit,
	SuicideAttack,
}
