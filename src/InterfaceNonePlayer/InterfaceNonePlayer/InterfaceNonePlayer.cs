/*
 * Abstract base for non-player units, holding stats, buff and debuff lists, health-bar and effect
 * references; subclasses implement hit handling, buffs, hit-point reporting and reset.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class InterfaceNonePlayer : MonoBehaviour
{
	protected bool isActive = false;
	protected List<int> buff;
	protected List<int> debuff;
	protected int state;

	public float knockbackpower = 1;
	public int maxhitpoint = 0;
	public int atk;
	public int regist = 0;
	public float movespeed;
	public Vector3 direction;
	public bool isloop = false;
	public UnityEngine.UI.Image hpbar;
	public GameObject gold;
	public GameObject font;
	public string questIndex;

	public abstract void hit (int i, float x, float s, float r);
	public abstract void addBuff(int i);
	public abstract void addDeBuff (int i);
	public abstract int getHitPoint ();
	public abstract void reset ();
}
