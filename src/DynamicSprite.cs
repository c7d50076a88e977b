/*
 * Replaces the Image's sprite on wake with the same-named sprite from the atlas.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// 动态替换精灵图（需要在Atlas里含有同名资源）
/// </summary>
[RequireComponent(typeof(Image))]
public class DynamicSprite : MonoBehaviour
{

    //场景图片
    [SerializeField] public Image image;

    //精灵图集
    public SpriteAtlas atlas;

    private void Awake()
    {
        // Needs image, atlas and an initial sprite set beforehand.
        image.sprite = atlas.GetSprite(image.sprite.name);
    }

    private void Start()
    {
    }
}
