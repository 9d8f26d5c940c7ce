// Stand-in for the Post Processing v2 package (UnityEngine.Rendering.PostProcessing), written for this project: not the package's code.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile { get; set; }
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        /// <summary>
        /// Adds a second effect of a type already in the profile without complaint, whereas the
        /// package's AddSettings throws for a duplicate type.
        /// </summary>
        public T AddSettings<T>() where T : PostProcessEffectSettings, new()
        {
            T effect = new T();
            settings.Add(effect);
            return effect;
        }

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings effect in settings)
            {
                if (effect.GetType() == typeof(T))
                {
                    outSetting = (T)effect;
                    return true;
                }
            }
            outSetting = null;
            return false;
        }
    }

    public class PostProcessEffectSettings : ScriptableObject
    {
        public BoolParameter enabled = new BoolParameter();
    }

    public class ParameterOverride<T>
    {
        public T value;
    }

    public sealed class BoolParameter : ParameterOverride<bool>
    {
    }

    public sealed class AmbientOcclusion : PostProcessEffectSettings
    {
    }

    public sealed class Bloom : PostProcessEffectSettings
    {
    }

    public sealed class DepthOfField : PostProcessEffectSettings
    {
    }
}
