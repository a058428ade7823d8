/*
 * Loads a Shader by path through the shared lookup and returns null when nothing of that type is
 * found.
 */
using UnityEngine;

namespace Client.Resource
{
    public class RShader : RResource<RShader>
    {

        private RShader()
        {

        }

        public Shader Load(string name)
        {

            var result = Load(name, typeof(Shader)) as Shader;
            if (result == null)
                return null;

            return result;
        }

    }
}
