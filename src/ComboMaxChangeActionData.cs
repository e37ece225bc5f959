/*
 * Stores an aegis, an operation and an int modifier for the maximum combo, and creates a
 * ComboMaxChangeAction from them. The record holds the shared header followed by three ints in
 * that order, and Read must match it. The action is built without the targets CreateAction chose.
 */
using System.IO;

using System.Collections.Generic;

namespace Pankapu
{
    public class ComboMaxChangeActionData : AbstractActionData<GameElement>
    {
        public EAegisType AegisType;
        public EOperationType Operation;
        public int Modifier;
        
        public override EActionDataType Type
        {
            get { return EActionDataType.ComboMaxChange; }
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write((int)AegisType);
            writer.Write((int)Operation);
            writer.Write(Modifier);

        }

        /// <summary>
        /// The version is not consulted: every record is read as the same three ints.
        /// </summary>
        public override void Read(BinaryReader reader, int version)
        {
            AegisType = (EAegisType)reader.ReadInt32();
            Operation = (EOperationType)reader.ReadInt32();
            Modifier = reader.ReadInt32();
        }

        /// <summary>
        /// The stored aegis, operation and modifier are passed on to the created action.
        /// </summary>
        protected override IAbstractAction createActionImpl(GameElement sender, List<GameElement> targets)
        {
            return new ComboMaxChangeAction()
            {
                Aegis = AegisType,
                Operation = Operation,
                Modifier = Modifier,
            };
        }
    }
}
