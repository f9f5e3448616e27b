/*
 * Parses text in which each clickable link is wrapped in square brackets and pairs the n-th
 * bracketed span with the n-th callback. The constructor strips carriage returns and tabs, then
 * ValidateParams finds every bracket and checks that brackets and callbacks line up. It also
 * shifts those positions so they index into the bracket-free string that GetDisplayText returns.
 * CreateLinks then turns each shifted pair into a LinkData.
 */
using System.Collections;

namespace Sandwich.CustomControls
{
	public class LinkLabelHelper
	{
		private string _rawText = "";
		private Action[] _callbacks;
		/// <summary>
		/// After ValidateParams these hold the first and last character index of each link in the
		/// display text, not positions in the raw text.
		/// </summary>
		private int[] _startOccurences;
		private int[] _endOccurences;
		private LinkData[] _links;

		private class Token
		{
			public bool IsLink { get; set; }
			public string Text { get; set; }
			public int Lenght
			{
				get
				{
					return Text?.Length ?? 0;
				}
			}
		}

		public class LinkData
		{
			public LinkData(Action callback, int linkStart, int linkEnd)
			{
				CallBack = callback;
				LinkStart = linkStart;
				// linkEnd is inclusive, so start 2 and end 4 give a length of 3.
				LinkLength = linkEnd - linkStart + 1;
			}

			public Action CallBack { get; private set; }
			public int LinkStart { get; private set; }
			public int LinkLength { get; private set; }
		}

		public LinkLabelHelper(string rawText, params Action[] callbacks)
		{
			// Stripped before any bracket is located, so every stored position refers to this
			// cleaned text.
			_rawText = rawText.Replace("\r", "").Replace("\t", "");
			_callbacks = callbacks;
			ValidateParams();
			_links = CreateLinks(callbacks);
		}

		public string GetDisplayText()
		{
			return _rawText.Replace("[", "").Replace("]", "");
		}

		public LinkData[] GetLinkData()
		{
			return _links;
		}

		private void ValidateParams()
		{
			if (_callbacks == null)
			{
				throw new ArgumentNullException("Callbacks cannot be null");
			}

			_startOccurences = FindAllOccurances(_rawText, "[");
			_endOccurences = FindAllOccurances(_rawText, "]");
			// With no callbacks this check is skipped, so text without brackets is accepted and
			// produces no links.
			if (_callbacks.Length > 0)
			{
				if (_startOccurences.Length == 0 || _endOccurences.Length == 0)
				{
					throw new Exception("Braces are required to set the callbacks");
				}
			}

			if (_startOccurences.Length != _endOccurences.Length)
			{
				throw new Exception("Number of open braces is not equal to the number of close braces");
			}

			for (int x = 0; x < _startOccurences.Length; x++)
			{
				if (_startOccurences[x] >= _endOccurences[x])
				{
					throw new Exception("The start and end braces are not in the correct order");
				}
			}
			if (_startOccurences.Length != _callbacks.Length)
			{
				throw new Exception("The number of braces is not equal to the number of callbacks");
			}

			//remove the number of opens in front of the current one
			int countPatchup = 1;
			// The start moves left by the 2x brackets before it, and the end also by its own
			// opening bracket (2x+1). For "a [b] c [d]" the raw brackets at 2,4,8,10 become links
			// 2..2 and 6..6 in "a b c d".
			for (int x = 0; x < _startOccurences.Length; x++)
			{
				_startOccurences[x] -= countPatchup++ - 1;
				_endOccurences[x] -= countPatchup++;
			}
		}

		private int[] FindAllOccurances(string text, string character)
		{
			ArrayList occurances = new ArrayList();
			int index = -1;
			int ocurranceCount = 0;
			int startIndex = 0;
			string temp = text;
			do
			{
				// Each search resumes one past the previous hit, so adjacent brackets are all
				// found; empty text yields an empty array.
				index = temp.IndexOf(character, startIndex);
				if (index > -1)
				{
					startIndex = index + 1;
					ocurranceCount++;

					occurances.Add(index);
				}
			}
			while (index > -1);

			return (int[])occurances.ToArray(typeof(int));
		}

		private LinkData[] CreateLinks(Action[] callbacks)
		{
			LinkData[] links = new LinkData[callbacks.Length];
			for (int x = 0; x < callbacks.Length; x++)
			{
				links[x] = new LinkData(callbacks[x], _startOccurences[x], _endOccurences[x]);
			}
			return links;
		}
	}
}
