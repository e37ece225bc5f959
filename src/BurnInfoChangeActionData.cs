/*
 * Holds four modifiers for burning and hands them to a BurnInfoChangeAction aimed at the targets
 * CreateAction picks. After the shared header, the record stores one int and three floats in the
 * order of the fields.
 */
using System.IO;

using System.Collections.Generic;

namespace Pankapu
{
    public class BurnInfoChangeActionData : AbstractActionData<GameElement>
    {
        public int DamagesModifier;
        public float DamagesIntervalModifier;
        public float DurationModifier;
        public float ChancesModifier;
        
        
        public override EActionDataType Type
        {
            get { return EActionDataType.BurnInfoChange; }
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(DamagesModifier);
            writer.Write(DamagesIntervalModifier);
            writer.Write(DurationModifier);
            writer.Write(ChancesModifier);
        }

        public override void Read(BinaryReader reader, int version)
        {
            // Must mirror Write: the damages int comes first, then the interval, duration and
            // chance floats.
            DamagesModifier = reader.ReadInt32();
            DamagesIntervalModifier = reader.ReadSingle();
            DurationModifier = reader.ReadSingle();
            ChancesModifier = reader.ReadSingle();
        }

        protected override IAbstractAction createActionImpl(GameElement sender, List<GameElement> targets)
        {
            // ChancesModifier is passed on as the action's ChanceModifier.
            return new BurnInfoChangeAction(targets) 
            {
                DamagesModifier = DamagesModifier,
                DamagesIntervalModifier = DamagesIntervalModifier,
                DurationModifier = DurationModifier,
                ChanceModifier = ChancesModifier
            };
        }
    }
}
