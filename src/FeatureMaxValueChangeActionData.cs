/*
 * Stores a feature type, an operation and an int modifier, and creates a
 * FeatureMaxValueChangeAction on the chosen targets. The record is the shared header followed by
 * these three values as ints, in the same order as FeatureChangeActionData.
 */
using System.IO;

using System.Collections.Generic;

namespace Pankapu
{
    public class FeatureMaxValueChangeActionData : AbstractActionData<GameElement>
    {
        public EFeatureType FeatureType;
        public EOperationType Operation;
        public int Modifier;
        
        public override EActionDataType Type
        {
            get { return EActionDataType.FeatureMaxValueChange; }
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write((int)FeatureType);
            writer.Write((int)Operation);
            writer.Write(Modifier);

        }

        /// <summary>
        /// The version is not consulted: all records carry the same three ints.
        /// </summary>
        public override void Read(BinaryReader reader, int version)
        {
            FeatureType = (EFeatureType)reader.ReadInt32();
            Operation = (EOperationType)reader.ReadInt32();
            Modifier = reader.ReadInt32();
        }

        protected override IAbstractAction createActionImpl(GameElement sender, List<GameElement> targets)
        {
            return new FeatureMaxValueChangeAction(targets) 
            {
                FeatureType = FeatureType,
                Operation = Operation,
                Modifier = Modifier,
            };
        }
    }
}
