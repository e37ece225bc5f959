/*
 * Button whose Use appends the input field's text as one line to emails.txt, in an emails folder
 * under the persistent data path, and then clears the field.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Pankapu
{
	public class EndMenuSubscribeButton : TitleMenuTextButton
	{
		public InputField		EmailField;
		
		public override void Use()
		{
			string dir = Application.persistentDataPath + "/emails";
			
			if( !Directory.Exists( dir ) )
			{
				Directory.CreateDirectory( dir );
			}
			
			// An empty field writes nothing, though the folder is still created.
			if( EmailField.text != string.Empty )
			{
				using( TextWriter tw = System.IO.File.AppendText( dir + "/emails.txt" ) )
				{
					tw.WriteLine( EmailField.text );
				}
				
				EmailField.text = string.Empty;
			}
		}
	}
}
