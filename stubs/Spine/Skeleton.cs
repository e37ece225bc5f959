// Stand-in for the Spine runtime (Spine.Skeleton, Spine.Slot, Spine.Attachment): slots by name and an alpha; nothing is drawn.
using System.Collections.Generic;

namespace Spine
{
	public class Attachment
	{
	}

	public class Slot
	{
		internal readonly string m_name;

		internal Slot(string name)
		{
			m_name = name;
			Attachment = new Attachment();
		}

		public Attachment Attachment
		{
			get;
			set;
		}
	}

	public class Skeleton
	{
		/// <summary>
		/// Alpha of the whole skeleton.
		/// </summary>
		public float a = 1;

		private readonly List<Slot> m_slots = new List<Slot>();

		public Skeleton(SkeletonData data)
		{
			for (int i = 0; i < data.m_slotNames.Count; i++)
			{
				m_slots.Add(new Slot(data.m_slotNames[i]));
			}
		}

		public float A
		{
			get { return a; }
			set { a = value; }
		}

		/// <summary>
		/// Returns the slot with the given name, or null.
		/// </summary>
		public Slot FindSlot(string slotName)
		{
			for (int i = 0; i < m_slots.Count; i++)
			{
				if (m_slots[i].m_name == slotName)
				{
					return m_slots[i];
				}
			}
			return null;
		}
	}
}
