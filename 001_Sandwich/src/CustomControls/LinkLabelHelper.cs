/*
 * Turns text with bracketed link segments into bracket-free display text and one LinkData per
 * bracket pair, pairing the i-th pair with the i-th callback. The constructor strips carriage
 * returns and tabs, then ValidateParams finds every bracket position, checks counts and ordering,
 * and shifts the positions so they index the display text. CreateLinks then builds LinkData from
 * those shifted positions. GetDisplayText removes the brackets the same way, so LinkStart and
 * LinkLength line up with what it returns.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

namespace Sandwich.CustomControls
{
    public class LinkLabelHelper
    {
        private class Token
        {
            public bool IsLink { get; set; }
            public string Text { get; set; }
            public int Lenght => Text?.Length ?? 0;
        }

        //action objects in the order of the bracketed links
        private Action[] _callbacks;
        //start and end character indexes
        int[] _startOccurences, _endOccurences;

        private LinkData[] _links;
        private string _rawText = "";

        public LinkLabelHelper(string rawText, params Action[] callbacks)
        {
            // Stripping happens before bracket positions are searched, so the positions refer to
            // the same characters GetDisplayText keeps.
            _rawText = rawText
                .Replace("\r", "")
                .Replace("\t", "");

            _callbacks = callbacks;
            // Must run before CreateLinks, because it fills and shifts the start and end arrays
            // that CreateLinks reads.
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

            // With zero callbacks and no brackets every check passes and the link array ends up
            // empty.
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

            for (int i = 0; i < _startOccurences.Length; i++)
            {
                // Both arrays are ascending, so this pairs the i-th open brace with the i-th close
                // brace.
                if (_startOccurences[i] >= _endOccurences[i])
                {
                    throw new Exception("The start and end braces are not in the correct order");
                }
            }

            if (_startOccurences.Length != _callbacks.Length)
            {
                throw new Exception("The number of braces is not equal to the number of callbacks");
            }

            // The i-th pair's start is reduced by 2i and its end by 2i+2, one for each brace
            // removed up to that point. For example, pair 0 is reduced by 0 and 2, and pair 1 by 2
            // and 4.
            int i1 = 1; //since we're going to removing braces we need to do it dynamically, first brace so start from 1

            // For "a [bc] d [ef]" the raw braces sit at 2, 5, 9 and 12, giving shifted pairs 2–3
            // and 7–8. In the display text "a bc d ef" those are "bc" and "ef", with each end
            // pointing at the link's last character.
            for (int i = 0; i < _startOccurences.Length; i++)
            {
                _startOccurences[i] -= (i1++) - 1;
                _endOccurences[i] -= (i1++);
            }
        }

        /// <summary>
        /// Calls IndexOf repeatedly, restarting one past each hit. It returns the positions in
        /// ascending order, or an empty array when there are none.
        /// </summary>
        private int[] FindAllOccurances(string text, string character)
        {
            var intList = new ArrayList();
            int i = -1, j = 0;

            do
            {
                i = text.IndexOf(character, j);

                if (i > -1)
                {
                    j = i + 1;
                    intList.Add(i);
                }
            } while (i > -1);

            return (int[])intList.ToArray(typeof(int));
        }

        private LinkData[] CreateLinks(Action[] callbacks)
        {
            LinkData[] linkData = new LinkData[callbacks.Length];

            for (int i = 0; i < callbacks.Length; i++)
            {
                // Each end index is inclusive, so LinkData adds one when it computes the length.
                linkData[i] = new LinkData(callbacks[i], _startOccurences[i], _endOccurences[i]);
            }

            return linkData;
        }

        public class LinkData
        {
            public LinkData(Action callback, int linkStart, int linkEnd)
            {
                CallBack = callback;
                LinkStart = linkStart;
                // For a start of 2 and an end of 3, the length is 3 - 2 + 1 = 2.
                LinkLength = linkEnd - linkStart + 1;
            }

            public Action CallBack { get; private set; }
            public int LinkStart { get; private set; }
            public int LinkLength { get; private set; }
        }
    }
}
