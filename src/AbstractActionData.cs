/*
 * Builds action-data objects from an enum value or a binary stream, and defines their shared base,
 * which turns stored settings into a runtime action aimed at the sender or at one of the sending
 * player's aegises. A stored record starts with the type as an int, which the factory reads to
 * pick the subclass. The base Read then takes the version and the targeting field, and each
 * subclass reads its own fields after that. Writing follows the same order, so Write and Read in
 * every subclass must stay in step.
 */
using System.IO;

using System.Collections.Generic;
using UnityEngine;

namespace Pankapu {
    public static class AbstractActionDataFactory
    {
        /// <summary>
        /// A type with no case here yields null.
        /// </summary>
        public static IAbstractActionData Factory(EActionDataType type)
        {
            switch (type)
            {
                case EActionDataType.BurnInfoChange:
                    return new BurnInfoChangeActionData();
                case EActionDataType.BurnState:
                    return new BurnStateActionData();
                case EActionDataType.ComboMaxChange:
                    return new ComboMaxChangeActionData();
                case EActionDataType.FeatureMaxValueChange:
                    return new FeatureMaxValueChangeActionData();
                case EActionDataType.BraveryCrystalDestructor:
                    return new BraveryCrystalDestructorActionData();
                case EActionDataType.UnlockAegis:
                    return new UnlockAegisActionData();
                case EActionDataType.FeatureChange:
                    return new FeatureChangeActionData();
                default:
                    return null;
            }
        }

        public static IAbstractActionData Factory (BinaryReader reader)
        {
            // The leading int chooses the subclass, and the rest of the stream is left for that
            // object's Read.
            EActionDataType type = (EActionDataType)reader.ReadInt32();
            IAbstractActionData data = Factory(type);
            data.Read(reader);

            return data;
        }
    }

    public abstract class AbstractActionData<T> : IAbstractActionData where T : GameElement
    {
        public enum ETargetingType
        {
            Sender,
            Aegis
        }
        

		public abstract EActionDataType Type { get; }

        public const short VERSION = 2;
        public ETargetingType TargetingType = ETargetingType.Sender;
        public EAegisType TargetingAegis = EAegisType.Bravery;


        /// <summary>
        /// Receives the list built by CreateAction, which holds exactly one entry.
        /// </summary>
        protected abstract IAbstractAction createActionImpl(GameElement sender, List<T> targets);

		/// <summary>
		/// With Sender, the sender itself is the target. With Aegis, the sender is treated as a
		/// Player and its aegis of type TargetingAegis becomes the target. The as-cast gives a null
		/// entry when the object isn't a T.
		/// </summary>
		public IAbstractAction CreateAction(GameElement sender)
        {
            List<T> targets = new List<T>();
            switch (TargetingType)
            {
                case ETargetingType.Sender:
                    targets.Add(sender as T);
                    break;
                case ETargetingType.Aegis:
                    Player player = sender as Player;
                    targets.Add(player.GetAegisByType(TargetingAegis) as T);
                    break;
            }

            return createActionImpl(sender, targets);
        }

        public virtual void Write(BinaryWriter writer)
        {
            // Header layout is the type as an int, the version as a short, then the targeting as a
            // uint. Subclasses append their fields after calling this.
            writer.Write((int)Type);
            writer.Write(VERSION);
            writer.Write((uint)TargetingType);

        }

        public abstract void Read(BinaryReader reader, int version);
        public void Read(BinaryReader reader)
        {
            var version =  reader.ReadInt16();
            // VERSION - 1 is 1, so only records of version 2 or later carry the targeting field;
            // older records keep Sender.
            if (version > VERSION - 1)  {
                TargetingType = (ETargetingType)reader.ReadUInt32();
            }
            // Subclass fields follow this header in the stream.
            Read(reader, version);
        }
    }
}
