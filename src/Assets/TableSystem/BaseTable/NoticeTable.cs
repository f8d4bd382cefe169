/*
 * Serializable DataTable of NoticeContent rows.
 */
using System;
using UnityEngine;

[Serializable]
public class NoticeTable : DataTable<NoticeContent>
{

}
