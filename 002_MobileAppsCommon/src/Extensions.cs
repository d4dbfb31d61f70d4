/*
 * String and dictionary helpers that shorten text at a separator, title-case space-separated
 * words, normalize e-mail text and join pairs into a query string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileApps.Common
{
	public static class Extensions
	{
		/// <summary>
		/// Strings shorter than max come back unchanged. Otherwise the text is cut at the last
		/// space or hyphen up to index max. If there is none, it is cut at max-1 plus the ellipse,
		/// or "" is returned when truncate is false. Example: "hello world foo" with max 8 stops at
		/// i=8, where p=5, and returns "hello...". A string exactly max long ends the loop and is
		/// returned whole.
		/// </summary>
		public static string EllipsizeMob(this string str, int max = 140, string ellipse = "...", char[] chars = null, bool truncate = true)
		{
			if (str == null || str.Length < max)
				return str; // unchanged

			if (chars == null)
			{
				chars = new char[2] { ' ', '-' };
			}

			int p = 0;

			// find last seperator
			for (int i = 0, n = str.Length; i < n; i++)
			{
				var c = str[i];
				if (chars.Contains(c))
				{
					p = i; //save seperator position
				}

				// went too far..
				if (i >= max)
				{
					return p == 0 ? // was no seperator before max
						(!truncate ? "" : str.Substring(0, max - 1) + ellipse) : //truncate the string exact at max-1
						str.Substring(0, p) + ellipse; //go back to last seperator
				}
			}

			return str;
		}

		public static string TrimOrNullTitleCase(this string s)
		{
			if(!string.IsNullOrWhiteSpace(s))
			{
				// Splitting on single spaces keeps empty pieces, so repeated, leading and trailing
				// spaces survive the join: "hELLO  wORLD" gives "Hello  World".
				var values = s.Split(' ');

				for(var i = 0; i < values.Length; ++i)
				{
					var v = values[i];
					if(v.Length == 0)
					{
						continue;
					}

					var firstChar = char.ToUpper(v[0]);
					var otherChars = "";
					if(v.Length > 1)
					{
						otherChars = v.Substring(1).ToLower();
					}

					values[i] = firstChar + otherChars;
				}

				return string.Join(" ", values);
			}

			return null;
		}

		public static string FixEmailAddress(this string email)
		{
			return email?.ToLower().Replace(" ", "");
		}
	    public static string toQueryString(this Dictionary<string, string> dictParamters)
	    {
		    return string.Join("&", dictParamters.Select(kvp => string.Format("{0}={1}", kvp.Key, kvp.Value)));
		}
    }
}
