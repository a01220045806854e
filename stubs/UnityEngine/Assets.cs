// Stand-in for Unity's assets and sound: Texture, Font and AudioClip are named, blank placeholders,
// and AudioSource logs what it plays instead of playing it.
namespace UnityEngine {
    public class Texture : Object {
    }

    public class Texture2D : Texture {
        public Texture2D(int width, int height) {
        }
    }

    public class Font : Object {
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Component {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1;

        public void Play() {
            Debug.Log(gameObject.name + " plays " + clip?.name + ", pitch " + pitch);
        }

        public void Stop() {
        }
    }
}
