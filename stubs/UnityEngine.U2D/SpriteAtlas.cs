// Stand-in for Unity's SpriteAtlas (engine not available here): no atlas data ships, so the atlas holds
// a blank Sprite for each name asked of it (the same one each time); GetSprites gives those.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public int spriteCount => sprites.Count;

        public Sprite GetSprite(string name)
        {
            if (!sprites.TryGetValue(name, out Sprite sprite)) sprites[name] = sprite = (Sprite)Resources.Blank(typeof(Sprite), name);
            return sprite;
        }

        public int GetSprites(Sprite[] sprites)
        {
            int i = 0;
            foreach (Sprite s in this.sprites.Values)
                if (i < sprites.Length) sprites[i++] = s;
            return i;
        }
    }
}
