/*
 * Abstract component holding raycast state, a UI camera and a properties string; subclasses
 * implement Action.
 */
using System;
using UnityEngine;

public abstract class CButtons : MonoBehaviour
{       
		protected Ray ray;
		protected RaycastHit hit;
		protected bool isClks;
		protected Camera uiCamera;
		public string properties;
		
		public abstract void Action();

		void Start () {
		}

		void Update () {
		}
}
