/*
 * Makes the attached label blink while IsVisible is true, stepping alpha by 0.1 each frame up to 1
 * and back to 0, about 20 frames per cycle; when not visible it stays fully transparent.
 */
using UnityEngine;

public class AdvVisible : MonoBehaviour
{
    UILabel label;
    bool dir = false;
    
    public bool IsVisible { get; set; }

    void Start()
    {
        label = this.gameObject.GetComponent<UILabel>();
    }

    void Update()
    {
        if (IsVisible == false)
        {
            label.alpha = 0.0f;
            return;
        }

        if (dir == false)
        {
            label.alpha += 0.1f;
            if (label.alpha >= 1.0f)
            {
                label.alpha = 1.0f;
                dir = true;
            }
        }
        else
        {
            label.alpha -= 0.1f;
            if (label.alpha <= 0.0f)
            {
                label.alpha = 0.0f;
                dir = false;
            }
        }
    }
}
