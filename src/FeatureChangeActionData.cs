/*
 * Stores a feature type, an operation and an int modifier, and creates a FeatureChangeAction on
 * the targets CreateAction chose. After the shared header, the record holds three ints in that
 * order, and Read must take them the same way.
 */
using System.IO;
using System.Collections.Generic;

namespace Pankapu
{
    public class FeatureChangeActionData : AbstractActionData<GameElement>
    {
        public EFeatureType FeatureType;
        public EOperationType Operation;
        public int Modifier;
        
        public override EActionDataType Type
        {
            get { return EActionDataType.FeatureChange; }
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write((int)FeatureType);
            writer.Write((int)Operation);
            writer.Write(Modifier);

        }

        public override void Read(BinaryReader reader, int version)
        {
            FeatureType = (EFeatureType)reader.ReadInt32();
            Operation = (EOperationType)reader.ReadInt32();
            Modifier = reader.ReadInt32();
        }

        protected override IAbstractAction createActionImpl(GameElement sender, List<GameElement> targets)
        {
            // The modifier is passed on as the action's BaseModifier.
            return new FeatureChangeAction(targets) 
            {
                FeatureType = FeatureType, 
                Operation = Operation, 
                BaseModifier = Modifier 
            };

        }
    }
}
