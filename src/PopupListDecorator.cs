/*
 * Each frame it looks for a scene object named "Drop-down List" and adds a top and a bottom
 * decoration sprite to it, both as wide as its child sprite named targetSpriteName. The two fields
 * are filled by name lookup, so sprites created in one frame are found by the next frame's lookup,
 * and then the work stops. When those objects are destroyed, Unity's null comparison makes the
 * fields read null again, so the next list that appears is decorated too.
 */
using UnityEngine;

public class PopupListDecorator : MonoBehaviour
{
  UIPanel headerPanel;
  
  UISprite topDecorationSprite;
  UISprite bottomDecorationSprite;
  GameObject topDecorationSpriteObject;
  GameObject bottomDecorationSpriteObject;
  
  public UIAtlas atlas;
  public string targetSpriteName;
  public string topDecorationSpriteName;
  public string bottomDecorationSpriteName;
  public int decorationSpriteHeight;
  public Color backgroundColor = Color.white;
  
  void Start()
  {
  }
  
  void Update()
  {
    GameObject dropDownList = (GameObject )GameObject.Find("Drop-down List");
    if (topDecorationSpriteObject == null && bottomDecorationSpriteObject == null && dropDownList != null) {
      if (headerPanel == null) {
        headerPanel = UIPanel.Find(transform);
        // Without an enclosing panel there is no depth to build on, so it retries on the next
        // frame.
        if (headerPanel == null) return;
      }
      
      Component[] sprites = dropDownList.transform.GetComponentsInChildren(
        typeof(UISprite));
      
      int targetSpriteWidth = 0;
      int targetSpriteHeight = 0;
      // If several children match, the last one's size is used. With no match, width and height
      // stay 0.
      foreach (Component cp in sprites) {
        UISprite sprite = cp.GetComponent<UISprite>();
        if (sprite.spriteName == this.targetSpriteName) {
          targetSpriteWidth = sprite.width;
          targetSpriteHeight = sprite.height;
        }
      }
      
      topDecorationSpriteObject = (GameObject )GameObject.Find("Top Frame Sprite");
      if (topDecorationSpriteObject == null) {
        topDecorationSprite = NGUITools.AddSprite(dropDownList, atlas, topDecorationSpriteName);
        topDecorationSprite.name = "Top Frame Sprite";
        topDecorationSprite.width = targetSpriteWidth;
        topDecorationSprite.height = decorationSpriteHeight;
        topDecorationSprite.pivot = UIWidget.Pivot.Top;
        // Each sprite gets the next free depth under the header panel, so the bottom one lands
        // above the top one.
        topDecorationSprite.depth = NGUITools.CalculateNextDepth(headerPanel.gameObject);
        topDecorationSprite.color = backgroundColor;
        // Integer division sets x, so a target width of 101 gives x = 50. The bottom sprite sits
        // at minus the target's height with a bottom pivot.
        topDecorationSprite.transform.localPosition = new Vector2(targetSpriteWidth / 2, 0);       
      }
      bottomDecorationSpriteObject = (GameObject )GameObject.Find("Bottom Frame Sprite");
      if (bottomDecorationSpriteObject == null) {
        bottomDecorationSprite = NGUITools.AddSprite(dropDownList, atlas, bottomDecorationSpriteName);
        bottomDecorationSprite.name = "Bottom Frame Sprite";
        bottomDecorationSprite.width = targetSpriteWidth;
        bottomDecorationSprite.height = decorationSpriteHeight;
        bottomDecorationSprite.pivot = UIWidget.Pivot.Bottom;
        bottomDecorationSprite.depth = NGUITools.CalculateNextDepth(headerPanel.gameObject);
        bottomDecorationSprite.color = backgroundColor;
        bottomDecorationSprite.transform.localPosition = new Vector2(targetSpriteWidth / 2, - targetSpriteHeight);
      }
    }
  }
}
