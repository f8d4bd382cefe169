/*
 * Integer holder that keeps its value only as the string returned by ase.AESEncrypt256. add, minus
 * and toInt decrypt and parse it, and changes are re-encrypted; Data must be set before any
 * arithmetic.
 */
using UnityEngine;

public class SInt {
    ASE256 ase;
    string data;
    int dummytemp;
	public SInt()
	{
		ase = new ASE256();
	}
    
	public void add(int i)
	{
		dummytemp = int.Parse(ase.AESDecrypt256(data));
		dummytemp +=  i;
		data = ase.AESEncrypt256(dummytemp.ToString());
        dummytemp = 0;
	}

	public void minus(int i)
	{
		dummytemp = int.Parse(ase.AESDecrypt256(data));
		dummytemp -= i;
		data = ase.AESEncrypt256(dummytemp.ToString());
        dummytemp = 0;
	}

	public int toInt()
	{
		dummytemp = int.Parse(ase.AESDecrypt256(data));
		return dummytemp;
	}

	public string Data{
		set { data = ase.AESEncrypt256(value); }
		get { return data; }
	}
}
