using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// The game's texts by key, from the table Resources/Texts: one "key&lt;tab&gt;text" a line.
    /// </summary>
    public class TextReplaceController
    {
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        public TextReplaceController()
        {
            var table = (TextAsset)Resources.Load("Texts");
            foreach (var line in table.text.Split('\n'))
            {
                var parts = line.TrimEnd('\r').Split('\t');
                if (parts.Length == 2)
                {
                    _texts[parts[0]] = parts[1];
                }
            }
        }

        /// <summary>
        /// A key that the table lacks is shown as it is.
        /// </summary>
        public string GetTextByKey(string key)
        {
            return _texts.TryGetValue(key, out var text) ? text : key;
        }

        /// <summary>
        /// The texts whose keys hold the word, in the table's order.
        /// </summary>
        public List<string> GetStringsContains(string word)
        {
            return _texts.Where(pair => pair.Key.Contains(word)).Select(pair => pair.Value).ToList();
        }

        /// <summary>
        /// Each text of the panel holds a key and gets the key's text.
        /// </summary>
        public void SetPanelParameter(GameObject panel)
        {
            foreach (var text in panel.GetComponentsInChildren<Text>(true))
            {
                text.text = GetTextByKey(text.text);
            }
        }
    }
}
