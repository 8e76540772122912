/*
 * Adds no behaviour of its own; OnBegin only calls the base Buff.
 */
using Network.Messages;
using UnityEngine;
using PelroTo;


namespace PelnoTra
{
	public class BuffGeneral : Buff
	{
		public	BuffGeneral(BuffInfo aBuff) :
			base(aBuff)
		{
		}

		public override void OnBegin()
		{
			base.OnBegin();
		}
	}
}
