/*
 * Loads a TextAsset by path through the shared lookup; a missing asset or one of another type
 * gives null.
 */
using UnityEngine;

namespace Client.Resource
{
    public class RTextAssets : RResource<RTextAssets>
    {

        private RTextAssets()
        {

        }

        public TextAsset Load(string name)
        {
            var result = Load(name, typeof(TextAsset)) as TextAsset;
            if (result == null)
                return null;

            return result;
        }
    }
}
