using System;
using System.Linq;
using Pankapu;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Scenes
	{
		static partial void AddLoot(LevelParts level)
		{
			LootParts.Build(level);
		}
	}

	/// <summary>
	/// The loot of a level, hanging over the sky walk (see Scenes.Platforms.cs) 2.2 to 2.8 above
	/// it, out of reach of a walk: one jumps to take it. At x 0 the chapter's mudjin (chapter =
	/// the level's place in Scenes.LevelNames, index 3), at x 1.5 the Ardour animyth (raises the
	/// maximum life by 100 and unlocks Ardour; the player's data lists it, so its actions are
	/// replayed at each level start once caught), at x 3 a life orb (+10 life). As high over the
	/// training ground's floor (see CombatParts), at x -2, the Bravery animyth (burn on hit, the
	/// crystal destructor, one more combo strike; listed too). The HUD gets the mudjin counter
	/// (chapter 1's count).
	/// </summary>
	public static class LootParts
	{
		/// <summary>The mudjin's index within its chapter (its name ends with it).</summary>
		public const int MudjinIndex = 3;

		public const float MudjinX = 0f, AnimythX = 1.5f, LifeOrbX = 3f, BraveryAnimythX = -2f;

		public static void Build(LevelParts level)
		{
			int chapter = Math.Max(1, Array.IndexOf(Scenes.LevelNames, level.Name) + 1);
			AddMudjin(level, "Mudjin_" + chapter + "_" + MudjinIndex, MudjinX);
			AddAnimyth(level, "Animyth_Ardour_1", new Vector3(AnimythX, PlatformParts.SkyTop + 2.5f, 0f));
			AddAnimyth(level, "Animyth_Bravery_1", new Vector3(BraveryAnimythX, CombatParts.ArenaTop + 2.5f, 0f));
			AddLifeOrb(level, LifeOrbX);
			AddMudjinContainer(level);
		}

		/// <summary>A loot of that kind at position: a trigger size wide tagged "Loot"; setup adds the rest.</summary>
		internal static T AddLoot<T>(LevelParts level, string name, Vector3 position, float size, Action<T> setup) where T : Loot
		{
			T loot = null;
			level.Add(name, position, go =>
			{
				go.tag = "Loot";
				BoxCollider2D box = LevelParts.AddTrigger(go, size, size);
				loot = go.AddComponent<T>();
				loot.Collider = box;
				setup(loot);
			});
			return loot;
		}

		/// <summary>A loot 0.6 wide above the sky walk at x.</summary>
		private static void AddLootObject<T>(LevelParts level, string name, float x, Action<T> setup) where T : Loot
		{
			AddLoot(level, name, new Vector3(x, PlatformParts.SkyTop + 2.5f, 0f), 0.6f, setup);
		}

		/// <summary>A mudjin: its body, and its loot FX (inactive until taken).</summary>
		private static void AddMudjin(LevelParts level, string name, float x)
		{
			AddLootObject<MudjinLoot>(level, name, x, mudjin =>
			{
				mudjin.Body = level.Add("Body", mudjin.transform.position, body => LevelParts.AddSprite(body, 0.6f, 0.6f), mudjin.transform);
				mudjin.LootFX = LevelParts.AddParticles(LevelBase.AddFX(level, mudjin.gameObject, "LootFX", Vector3.zero));
			});
		}

		/// <summary>
		/// An animyth at position, its data the asset Resources/Animyths/&lt;name&gt; (serialized
		/// action data: Ardour's a maximum life change and an aegis unlock; Bravery's a burn info
		/// change, the crystal destructor and a max combo change). The player's data lists it too.
		/// </summary>
		private static void AddAnimyth(LevelParts level, string name, Vector3 position)
		{
			AnimythData data = Resources.Load<AnimythData>("Animyths/" + name);
			AddLoot<AnimythLoot>(level, name, position, 0.6f, animyth =>
			{
				animyth.Data = data;
				LevelParts.AddSprite(animyth.gameObject, 0.6f, 0.6f);
			});
			level.Player.Data.Animyths = level.Player.Data.Animyths.Concat(new[] { data }).ToArray();
		}

		/// <summary>A life orb: FeatureLoot as it comes (LifePoints, Add, 10).</summary>
		private static void AddLifeOrb(LevelParts level, float x)
		{
			AddLootObject<FeatureLoot>(level, "LifeOrb", x, orb => LevelParts.AddSprite(orb.gameObject, 0.6f, 0.6f));
		}

		/// <summary>
		/// The HUD's mudjin counter: its texts and its animator, whose controller goes from its
		/// idle state to the count-up clip when "updateNeeded" is set; the clip (0.5 s, looping)
		/// calls IncrementCount at its end.
		/// </summary>
		private static void AddMudjinContainer(LevelParts level)
		{
			level.Add("MudjinContainer", level.Hud.transform.position, go =>
			{
				MudjinContainer container = go.AddComponent<MudjinContainer>();
				container.Animator = LevelParts.AddAnimator(go, "updateNeeded", "CountUp", LevelParts.Animation("Idle"), LevelParts.Animation("CountUp", 0.5f, true, "IncrementCount"));
				container.MudjinCountText = level.Add("MudjinCount", go.transform.position, text => text.AddComponent<Text>(), go.transform).GetComponent<Text>();
				container.MudjinTotal = level.Add("MudjinTotal", go.transform.position, text => text.AddComponent<Text>().text = "01", go.transform).GetComponent<Text>();
			}, level.Hud.transform);
		}
	}
}
