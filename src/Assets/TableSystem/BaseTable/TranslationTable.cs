/*
 * Serializable DataTable of TranslationContent rows.
 */
using System;
using UnityEngine;

[Serializable]
public class TranslationTable : DataTable<TranslationContent>
{

}
