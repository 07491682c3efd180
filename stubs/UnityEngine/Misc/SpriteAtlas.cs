// Stand-in for UnityEngine.U2D.SpriteAtlas: every sprite asked for is a blank sprite named after it.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

        public Sprite GetSprite(string name)
        {
            if (!_sprites.TryGetValue(name, out Sprite sprite))
            {
                sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
                sprite.name = name;
                _sprites[name] = sprite;
            }
            return sprite;
        }
    }
}
