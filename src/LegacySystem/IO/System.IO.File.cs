/*
 * Class with no members beyond an empty public constructor.
 */
using System.IO;

namespace LegacySystem.IO {
	public class File
	{
		public File ()
		{
		}
	}
}
