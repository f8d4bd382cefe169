/*
 * Serializable DataTable of PetGachaContent rows, named PetGacha.
 */
using System;
using UnityEngine;

[Serializable]
public class PetGacha : DataTable<PetGachaContent>
{

}
