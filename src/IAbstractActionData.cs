using System.IO;

namespace Pankapu
{
	/// <summary>
	/// Serialized action data, stored as a byte blob, that builds an action for a sender.
	/// </summary>
	public interface IAbstractActionData
	{
		IAbstractAction CreateAction(GameElement sender);

		/// <summary>
		/// Reads the data after its type tag.
		/// </summary>
		void Read(BinaryReader reader);

		/// <summary>
		/// Writes the data, type tag first.
		/// </summary>
		void Write(BinaryWriter writer);
	}
}
