/*
 * Loads sprites from SpriteAtlas assets under Resources/Atlas/<pack> and caches each atlas by pack
 * name, so later lookups skip Resources.Load. A missing atlas is not cached, so it is looked up
 * again on each call, and both methods return null for it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public static class SpriteLoader
{
    private static Dictionary<string, SpriteAtlas> dicAtlas = new Dictionary<string, SpriteAtlas>();

    public static Sprite Load(string pack, string name)
    {
        if (!dicAtlas.TryGetValue(pack, out SpriteAtlas atlas))
        {
            atlas = Resources.Load<SpriteAtlas>("Atlas/" + pack);
            if (atlas == null)
                return null;
            dicAtlas.Add(pack, atlas);
        }
        return atlas.GetSprite(name);
    }

    public static Sprite[] GetSprites(string pack)
    {
        if (!dicAtlas.TryGetValue(pack, out SpriteAtlas atlas))
        {
            atlas = Resources.Load<SpriteAtlas>("Atlas/" + pack);
            if (atlas != null)
                dicAtlas.Add(pack, atlas);
        }
        if (atlas == null)
            return null;
        // The array is sized to spriteCount so GetSprites can fill it with every sprite in the
        // atlas.
        var sprites = new Sprite[atlas.spriteCount];
        atlas.GetSprites(sprites);
        return sprites;
    }
}
