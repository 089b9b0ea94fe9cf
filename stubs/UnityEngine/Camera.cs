// Stand-in for the Unity engine (UnityEngine): a perspective camera's screen maths, rays, layers and HTML colours.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Color backgroundColor;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

        /// <summary>
        /// Picks the first enabled camera of any kind, unlike Unity, which returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Array.Find(FindObjectsOfType<Camera>(), c => c.enabled);

        float TanHalf => (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);
        float Aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float t = TanHalf, z = l.z;
            float nx = l.x / (z * t * Aspect), ny = l.y / (z * t);
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float t = TanHalf;
            float nx = Screen.width > 0 ? pos.x / Screen.width * 2f - 1f : 0f, ny = Screen.height > 0 ? pos.y / Screen.height * 2f - 1f : 0f;
            return new Ray(transform.rotation * new Vector3(nx * t * Aspect, ny * t, 1f));
        }
    }

    /// <summary>
    /// Keeps only a normalized direction, unlike Unity's Ray, which also carries an origin.
    /// </summary>
    public struct Ray
    {
        Vector3 dir;
        public Vector3 direction => dir;
        public Ray(Vector3 direction) { dir = direction.normalized; }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };

        public static int NameToLayer(string layerName)
        {
            // An unknown name is given and remembered a new index from 8 up, unlike Unity, which
            // returns -1.
            if (!layers.TryGetValue(layerName, out int i))
                layers[layerName] = i = Math.Max(8, layers.Count - 5 + 8);
            return i;
        }
    }

    public static class ColorUtility
    {
        static readonly Dictionary<string, string> names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "red", "ff0000" }, { "cyan", "00ffff" }, { "blue", "0000ff" }, { "darkblue", "0000a0" }, { "lightblue", "add8e6" },
            { "purple", "800080" }, { "yellow", "ffff00" }, { "lime", "00ff00" }, { "fuchsia", "ff00ff" }, { "white", "ffffff" },
            { "silver", "c0c0c0" }, { "grey", "808080" }, { "black", "000000" }, { "orange", "ffa500" }, { "brown", "a52a2a" },
            { "maroon", "800000" }, { "green", "008000" }, { "olive", "808000" }, { "navy", "000080" }, { "teal", "008080" },
            { "aqua", "00ffff" }, { "magenta", "ff00ff" },
        };

        static int Byte(float v) => (int)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
        public static string ToHtmlStringRGB(Color c) => Byte(c.r).ToString("X2") + Byte(c.g).ToString("X2") + Byte(c.b).ToString("X2");

        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            if (string.IsNullOrEmpty(htmlString)) return false;
            string hex;
            if (htmlString[0] != '#') { if (!names.TryGetValue(htmlString, out hex)) return false; }
            else
            {
                hex = htmlString.Substring(1);
                if (hex.Length == 3) hex = string.Concat(hex[0], hex[0], hex[1], hex[1], hex[2], hex[2]);
                // Four-digit #RGBA strings fail here, unlike Unity, which accepts them.
                if (hex.Length != 6 && hex.Length != 8) return false;
            }
            if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint v)) return false;
            if (hex.Length == 6) v = (v << 8) | 0xff;
            color = new Color((v >> 24) / 255f, ((v >> 16) & 0xff) / 255f, ((v >> 8) & 0xff) / 255f, (v & 0xff) / 255f);
            return true;
        }
    }
}
