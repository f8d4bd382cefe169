/*
 * Timed effects counted in milliseconds: the float constructor and setTime(float) take seconds and
 * multiply by 1000, so 1.5f becomes 1500. The owner subtracts elapsed time through checkTime(long)
 * and polls checkTime(), which reports expiry at zero or below.
 */
using UnityEngine;

public abstract class InterfaceBuff
{
	protected long time = 0;
	protected int type = 0;
	public abstract void setType (int i);
	public abstract void setTime (float f);
	public abstract void setTime (long l);
	public abstract bool checkTime ();
	public abstract void checkTime (long i);
	public abstract int getType ();
}

public class UserBuff
{
	public string buff = string.Empty;
	public long currenttime = 0;
	public float value = 0;

	public UserBuff(string s, float t, float v)
	{
		buff = s;
		// Seconds become milliseconds here too.
		currenttime = (long)(t * 1000);
		value = v;
	}
}

public class DeBuff : InterfaceBuff
{
	public DeBuff(int i, float f)
	{
		this.type = i;
		time = (long)(f  * 1000);
	}

	public DeBuff (int i, long l)
	{
		this.type = i;
		time = l;
	}

	public override int getType ()
	{
		return type;
	}

	public override void checkTime (long i)
	{
		time -= i;
	}

	public override bool checkTime ()
	{
		bool retbool = false;
		if(time <= 0)
		{
			retbool = true;
		}

		return retbool;
	}

	public override void setType (int i)
	{
		type = i;
	}

	public override void setTime (float f)
	{
		time = (long)(f  * 1000);
	}

	public override void setTime (long l)
	{
		time = l;
	}
}
