/*
 * Stores one aegis and creates an AegisUnlockAction for it, without using the sender or the
 * targets.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Pankapu
{
    public class UnlockAegisActionData : AbstractActionData<GameElement>
    {

        public EAegisType Aegis;
        
        public override EActionDataType Type
        {
            get { return EActionDataType.UnlockAegis; }
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            // The aegis is stored as a single byte, so only values 0 to 255 survive a round trip,
            // and Read must take a byte as well.
            writer.Write((byte)Aegis);
        }

        public override void Read(BinaryReader reader, int version)
        {
            Aegis = (EAegisType)reader.ReadByte();
        }

        protected override IAbstractAction createActionImpl(GameElement sender, List<GameElement> targets)
        {
            var action = new AegisUnlockAction();
            action.Aegis = Aegis;
			
			return action;
        }
    }
}
