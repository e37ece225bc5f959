/*
 * Burn state data: the timing fields from StateActionData plus an int damage value, turned into a
 * BurnStateAction on the chosen targets.
 */
using System.IO;
using System.Collections.Generic;

namespace Pankapu
{
	public class BurnStateActionData : StateActionData
	{
		public int Damages;

		
		public override EActionDataType Type
		{
			get { return EActionDataType.BurnState; }
		}

		public override void Write(BinaryWriter writer)
		{
			base.Write(writer);
			writer.Write(Damages);
		}

		public override void Read(BinaryReader reader, int version)
		{
			// The base fields were written first, so they must be read first; Damages comes last.
			base.Read(reader, version);
			Damages = reader.ReadInt32();
		}

		protected override IAbstractAction createActionImpl(GameElement sender, List<GameElement> targets)
		{
			// Interval becomes the action's TickInterval.
			return new BurnStateAction(targets) 
			{ 
				Damages = Damages, 
				TickInterval = Interval, 
				Duration = Duration 
			};
			
		}
	}
}
