/*
 * Shared base for state actions, holding duration, interval and chance floats that are written
 * after the common header and read back in the same order. Subclasses call these methods first and
 * add their own fields after.
 */
using System.IO;

namespace Pankapu
{
    public abstract class StateActionData : AbstractActionData<GameElement>
    {
        public float Duration;
        public float Interval;
        public float Chances;

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(Duration);
            writer.Write(Interval);
            writer.Write(Chances);
        }

        public override void Read(BinaryReader reader, int version)
        {
            Duration = reader.ReadSingle();
            Interval = reader.ReadSingle();
            Chances = reader.ReadSingle();
        }
    }
}
