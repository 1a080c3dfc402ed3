/*
 * Positions and shows a guide rectangle over the grid, two cells wide, that moves sideways by one
 * cell. SetGuideSize and SetDefaultPosition set its size and home position; ReSetPosition hides it
 * and returns it there.
 */
using UnityEngine;

public class Guide : MonoBehaviour
{
    public enum Direction
    {
        Right,
        Left
    }

    [SerializeField]
    RectTransform guideRect;

    [SerializeField]
    UnityEngine.UI.Image guideImage;
    
    //初期位置
    [SerializeField]
    Vector2 defaultPosition;

    /// <summary>
    /// Only guideRect is looked up; guideImage comes from the serialized field.
    /// </summary>
    void Awake()
    {
        GetRectTransformAndImage();
    }

    public void SetGuideSize(float gridSize, int height)
    {
        if (guideRect == null)
        {
            GetRectTransformAndImage();
        }
        // Two cells wide and two rows shorter than the grid: gridSize 50 and height 14 give 100 by
        // 600.
        guideRect.sizeDelta = new Vector2(gridSize * 2.0f, gridSize * (height-2));
    }

    public void SetDefaultPosition()
    {
        // Captures the current y with x forced to 0 as the home position for ReSetPosition.
        defaultPosition = new Vector2(0.0f,guideRect.anchoredPosition.y);
    }

    public void ReSetPosition()
    {
        if (guideRect == null)
        {
            GetRectTransformAndImage();
        }

        guideImage.enabled = false;
        guideRect.anchoredPosition = defaultPosition;
    }

    public void OnGuideImage()
    {
        guideImage.enabled = true;
    }

    public void MovePosition(Direction direction)
    {
        switch (direction)
        {
            // Half the guide's width is one cell, since SetGuideSize makes it two cells wide.
            case Direction.Right:
                guideRect.anchoredPosition = new Vector2(
                    guideRect.anchoredPosition.x + guideRect.sizeDelta.x / 2.0f,
                    guideRect.anchoredPosition.y);
                break;
            case Direction.Left:
                guideRect.anchoredPosition = new Vector2(
                    guideRect.anchoredPosition.x - guideRect.sizeDelta.x / 2.0f,
                    guideRect.anchoredPosition.y);
                break;
        }
    }

    public void ToggleGuideImage(bool desplay)
    {
        guideImage.enabled = desplay;
    }

    void GetRectTransformAndImage()
    {
        guideRect = GetComponent<RectTransform>();
    }

}
