// Stands in for the plug-ins' native side: their answers reach the managers' events on a later frame,
// as native messages do. Lives in P31RestKit, a namespace the files import.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace P31RestKit
{
	public class NativeSide : MonoBehaviour
	{
		static NativeSide _instance;
		static List<Action> _pending = new List<Action>();

		public static void Send( Action answer )
		{
			if( !_instance )
			{
				// answers meant for a torn-down world are dropped with it
				_pending.Clear();
				var go = new GameObject( "NativeSide" );
				DontDestroyOnLoad( go );
				_instance = go.AddComponent<NativeSide>();
			}
			_pending.Add( answer );
		}

		void Update()
		{
			var answers = _pending.ToArray();
			_pending.Clear();
			foreach( var answer in answers )
				answer();
		}
	}
}
