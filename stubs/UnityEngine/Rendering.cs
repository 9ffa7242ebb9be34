// Part of the Unity engine stand-in: cameras, renderers, assets, sound and vibration (nothing is drawn or heard).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material()
        {
        }

        public Material(Shader shader)
        {
        }
    }

    public class Camera : Behaviour
    {
        // Unity finds the camera tagged MainCamera; here the one named "Main Camera", else the first.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in StandIn.Active<Camera>())
                {
                    if (c.gameObject.name == "Main Camera")
                    {
                        return c;
                    }

                    first ??= c;
                }

                return first;
            }
        }

        // Screen pixels are taken as hundredths of a unit; z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + new Vector3(position.x * 0.01f, position.y * 0.01f, 0) + transform.forward * position.z;
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                Console.WriteLine("[Sound] " + clip.name);
            }
        }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] public List<string> Triggers = new List<string>();

        public void SetTrigger(string name) => Triggers.Add(name);
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("[Vibrate]");
    }

    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
