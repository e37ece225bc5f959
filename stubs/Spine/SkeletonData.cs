// Stand-in for the Spine runtime (Spine.SkeletonData): placeholder data made of animations (name, duration, timed events) and slot names.
using System.Collections.Generic;
using System.Text.Json;

namespace Spine
{
	// An engine object (as the asset holding it is), so copies of a prefab share it.
	public class SkeletonData : UnityEngine.Object
	{
		internal readonly List<Animation> m_animations = new List<Animation>();
		internal readonly List<string> m_slotNames = new List<string>();

		internal SkeletonData()
		{
		}

		/// <summary>
		/// Returns the animation with the given name, or null.
		/// </summary>
		public Animation FindAnimation(string animationName)
		{
			for (int i = 0; i < m_animations.Count; i++)
			{
				if (m_animations[i].name == animationName)
				{
					return m_animations[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Reads {"animations":{"name":{"duration":0.5,"events":{"eventName":0.1}}},"slots":["a","b"]}.
		/// Every part may be left out.
		/// </summary>
		public static SkeletonData FromJson(string json)
		{
			SkeletonData data = new SkeletonData();

			using (JsonDocument document = JsonDocument.Parse(json))
			{
				JsonElement root = document.RootElement;
				JsonElement element;

				if (root.TryGetProperty("animations", out element))
				{
					foreach (JsonProperty animationProperty in element.EnumerateObject())
					{
						JsonElement value;
						float duration = animationProperty.Value.TryGetProperty("duration", out value) ? value.GetSingle() : 0f;
						Animation animation = new Animation(animationProperty.Name, duration);

						if (animationProperty.Value.TryGetProperty("events", out value))
						{
							foreach (JsonProperty eventProperty in value.EnumerateObject())
							{
								animation.m_events.Add(new Event(new EventData(eventProperty.Name), eventProperty.Value.GetSingle()));
							}
							animation.m_events.Sort((x, y) => x.m_time.CompareTo(y.m_time));
						}

						data.m_animations.Add(animation);
					}
				}

				if (root.TryGetProperty("slots", out element))
				{
					foreach (JsonElement slot in element.EnumerateArray())
					{
						data.m_slotNames.Add(slot.GetString());
					}
				}
			}

			return data;
		}
	}
}
