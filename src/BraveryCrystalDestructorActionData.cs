/*
 * Action data with no settings of its own: its record is just the shared header, and it creates a
 * BraveryCrystalDestructorAction without passing on the sender or the targets.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Pankapu
{
    public class BraveryCrystalDestructorActionData : AbstractActionData<GameElement>
    {

        public override EActionDataType Type
        {
            get { return EActionDataType.BraveryCrystalDestructor; }
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
        }

        /// <summary>
        /// Nothing follows the header in this record, so there is nothing to read.
        /// </summary>
        public override void Read(BinaryReader reader, int version)
        {
        }

        protected override IAbstractAction createActionImpl(GameElement sender, List<GameElement> targets)
        {
            return new BraveryCrystalDestructorAction();
        }
    }
}
