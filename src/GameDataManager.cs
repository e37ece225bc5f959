/*
 * Holds the player's progress as two GameData snapshots, the current one and the one taken at the
 * last checkpoint, and updates them from game events. The single instance is created when the
 * class is first used. Its constructor starts a new game and subscribes to dialog, combo, loot,
 * checkpoint and level-end events. GameData can be cloned, and written to or read from a binary
 * save file. A checkpoint copies the current data, and a death restores from that copy.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Pankapu
{
    public class GameDataManager
    {
        #region Singleton

        /// <summary>
        /// Created by the static initializer, so the event handlers are registered as soon as the
        /// class is first used.
        /// </summary>
        private static GameDataManager s_singleton = new GameDataManager();

        public static GameDataManager Singleton
        {
            get { return s_singleton; }
        }

        private GameDataManager()
        {
            // NewGame runs before the handlers are added, so both snapshots exist when the first
            // event arrives.
            NewGame();
            EventDispatcher.Singleton.addEventHandler(EEventType.DialogClosed, EventDispatcher.EPriority.Indicator, OnDialogClosedEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.MaxComboChange, EventDispatcher.EPriority.Indicator, OnComboMaxChangeEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.Loot, EventDispatcher.EPriority.Indicator, OnLootEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.CheckpointActivate, EventDispatcher.EPriority.Indicator, OnCheckpointActivateEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.LevelEnd, EventDispatcher.EPriority.Indicator, OnLevelEndEventHandler);

        }
        

        #endregion

        #region Save System

        public class GameData : ICloneable
        {
            #region Data

            /// <summary>
            /// Written at the start of every save. Read takes it but reads the same layout whatever
            /// its value.
            /// </summary>
            public static int VERSION = 1;
            public EAegisType SelectedAegis { get; set; }

            public int LifePoints { get; set; }

            public int MaxCombo { get; set; }

            public HashSet<string> DialogsSeen { get; protected set; }

            public HashSet<int>[] MudjinsCaught { get; protected set; }
            public HashSet<int> CaughtAnimyths { get; protected set; }

            #endregion

            #region Life

            public GameData()
            {

                SelectedAegis = EAegisType.Bravery;
                // A new game starts with 300 life points, a maximum combo of 2, and no dialogs,
                // mudjins or animyths recorded.
                LifePoints = 300;

                DialogsSeen = new HashSet<string>();

                // Seven sets, one per chapter, indexed by chapter minus one.
                MudjinsCaught = new HashSet<int>[7];
                for (var i = 0; i < MudjinsCaught.Length; i++)
                {
                    MudjinsCaught[i] = new HashSet<int>();
                }

                CaughtAnimyths = new HashSet<int>(); 

                MaxCombo = 2;
            }

            #endregion

            #region Clone

            /// <summary>
            /// Copies every set into a new one, so changes to the clone never reach the original,
            /// and the reverse also holds.
            /// </summary>
            public System.Object Clone()
            {

                GameData data = new GameData();
                data.SelectedAegis = SelectedAegis;
                data.LifePoints = LifePoints;
                data.MaxCombo = MaxCombo;

                data.DialogsSeen = new HashSet<string>(DialogsSeen);
                data.MudjinsCaught = new HashSet<int>[MudjinsCaught.Length];
                for (var i = 0; i < MudjinsCaught.Length; i++)
                {
                    data.MudjinsCaught[i] = new HashSet<int>(MudjinsCaught[i]);
                }
                data.CaughtAnimyths = new HashSet<int>(CaughtAnimyths);

                return data;
            }

            #endregion

            #region Save

            public void Save()
            {

                // persistentDataPath is Unity's per-user writable folder; the save lives in its
                // save subfolder.
                string folder = UnityEngine.Application.persistentDataPath + "/save";

                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                // FileMode.Create replaces any earlier save.
                BinaryWriter writer = new BinaryWriter(File.Open(folder + "/pankapu.bin", FileMode.Create));
                Write(writer);
                writer.Close();
            }

            public void Write(BinaryWriter writer)
            {
                // Layout: version, life points, max combo, then each collection as a count
                // followed by its items. Strings use BinaryWriter's length prefix.
                writer.Write(VERSION);
                writer.Write(LifePoints);
                writer.Write(MaxCombo);

                writer.Write(DialogsSeen.Count);
                foreach (var item in DialogsSeen)
                {
                    writer.Write(item);
                }
                

                writer.Write(MudjinsCaught.Length);
                for (var i = 0; i < MudjinsCaught.Length; i++)
                {
                    var set = this.MudjinsCaught[i];
                    writer.Write(set.Count);
                    foreach (var item in set)
                    {
                        writer.Write(item);
                    }
                }

                writer.Write(CaughtAnimyths.Count);
                foreach (var item in CaughtAnimyths)
                {
                    writer.Write(item);
                }
            }

            #endregion

            #region Load

            /// <summary>
            /// Returns null when no save file exists; otherwise returns a fresh GameData filled by
            /// Read.
            /// </summary>
            public static GameData Load()
            {
                string path = UnityEngine.Application.persistentDataPath + "/save/pankapu.bin";
                if (File.Exists(path))
                {
                    using (BinaryReader reader = new BinaryReader(File.Open(path, FileMode.Open)))
                    {
                        var data = new GameData();
                        data.Read(reader);
                        return data;
                    }
                }

                else
                {
                    return null;
                }
            }

            public void Read(BinaryReader reader)
            {
                // Fields must be read in exactly the order Write wrote them.
                int version = reader.ReadInt32();
                LifePoints = reader.ReadInt32();
                MaxCombo = reader.ReadInt32();

                var dialogCount = reader.ReadInt32();
                for (var i = 0; i < dialogCount; i++)
                {
                    DialogsSeen.Add(reader.ReadString());
                }


                // Reading the stored count keeps the stream in step. The loop then runs over this
                // object's own seven sets.
                var mudjinLength = reader.ReadInt32();
                for (var i = 0; i < MudjinsCaught.Length; i++)
                {
                    var set = this.MudjinsCaught[i];
                    var length = reader.ReadInt32();
                    for (var j = 0; j < length; j ++)
                    {
                        set.Add(reader.ReadInt32());
                    }
                }

                var animythCount = reader.ReadInt32();
                for (var i = 0; i < animythCount; i++)
                {
                    CaughtAnimyths.Add(reader.ReadInt32());
                }
            }
            #endregion

        }

        #endregion


        public GameData CheckpointData { get; protected set; }
        public GameData CurrentData { get; protected set; }
       

        public void NewGame()
        {
            CheckpointData = new GameData();
            CurrentData = new GameData();
        }

        /// <summary>
        /// Expects a save to exist, since Load gives null without one. The checkpoint starts as a
        /// copy of the loaded data.
        /// </summary>
        public void LoadSavedGame()
        {
            CurrentData = GameData.Load();
            CheckpointData = CurrentData.Clone() as GameData;
        }


        public bool HasSeenDialog(string ID)
        {
            return CurrentData.DialogsSeen.Contains(ID);
        }

        public bool HasCaughtMudjin(int chapter, int index)
        {
            // chapter counts from 1, so chapter 1 reads the first set; valid chapters are 1 to 7.
            return CurrentData.MudjinsCaught[chapter - 1].Contains(index);
        }

        public bool HasCaughtAnimyth(int ID)
        {
            return CurrentData.CaughtAnimyths.Contains(ID);
        }
            

        #region Events

        private void OnDialogClosedEventHandler(PankapuEventArgs args)
        {
            var ev = args.Event as DialogClosedEvent;
            CurrentData.DialogsSeen.Add(ev.DialogID);
        }

        private void OnComboMaxChangeEventHandler(PankapuEventArgs args)
        {
            var ev = args.Event as MaxComboChangeEvent;
            // The handler is registered only at Indicator priority, and the switch applies the
            // modifier for that priority alone.
            switch (args.Priority)
            {
                case EventDispatcher.EPriority.Indicator:
                    CurrentData.MaxCombo += ev.Modifier;
                    break;
            }
        }

        private void OnLootEventHandler(PankapuEventArgs args)
        {
            var ev = args.Event as LootEvent;
            switch (ev.Loot.LootType)
            {
                case ELootType.Mudjin:
                    var mudjinLoot = ev.Loot as MudjinLoot;
                    // The chapter is 1-based here too.
                    CurrentData.MudjinsCaught[mudjinLoot.Chapter - 1].Add(mudjinLoot.Index);
                    break;
                case ELootType.Animyth:
                    var animythLoot = ev.Loot as AnimythLoot;
                    CurrentData.CaughtAnimyths.Add(animythLoot.Data.ID);
                    break;
            }
        }

        private void OnCheckpointActivateEventHandler(PankapuEventArgs args)
        {
            // The player's live values are copied in first, so the snapshot below includes them.
            CurrentData.LifePoints = GameManager.Singleton.Player.LifePointsFeature.Value;
            CurrentData.SelectedAegis = GameManager.Singleton.Player.CurrentAegis.AegisType;

            // A clone keeps later changes to CurrentData out of the checkpoint.
            CheckpointData = CurrentData.Clone() as GameData;
        }

        private void OnLevelEndEventHandler(PankapuEventArgs args)
        {
            var ev = args.Event as LevelEndEvent;
            switch (ev.Reason)
            {
                // Only deaths are handled; other reasons leave the data as it is.
                case ELevelEndReason.Death:
                    // Cloned so the checkpoint stays intact for the next death.
                    CurrentData = GameDataManager.Singleton.CheckpointData.Clone() as GameDataManager.GameData;
                    // The aegis the player holds at death, and a full 300 life points, replace the
                    // checkpoint's values.
                    CurrentData.SelectedAegis = GameManager.Singleton.Player.CurrentAegis.AegisType;
                    CurrentData.LifePoints = 300;

                    // Starts a Set operation for chapter 1 with the number of mudjins in the
                    // restored first set.
                    var action = new MudjinCountChangeAction();
                    action.Modifier = CurrentData.MudjinsCaught[0].Count;
                    action.Operation = EOperationType.Set;
                    action.Chapter = 1;
                    action.Start();
                    break;
            }
        }
        

        #endregion
    }

}
