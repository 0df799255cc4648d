/*
 * Pairs a URL with a magic key, which defaults to an empty string.
 */
using System;

namespace Tizen.TV.Service.CoBA.Common
{
	internal sealed class FSWebFile
	{
		public String url;
		public String magickey;

		public FSWebFile(String _url, String _magickey = "")
		{
			url = _url;
			magickey = _magickey;
		}
	}
}
