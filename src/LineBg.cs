/*
 * Builds a grid overlay from LineRenderer copies of pf_line under this object, for a width ×
 * height board of cellSize cells, and sizes the parent RectTransform to match. Every fifth line,
 * counting from zero, is a major line: brighter, 0.02 wide and extended past the board's top or
 * left edge. The other lines are faint and span only the board.
 */
using UnityEngine;

public class LineBg : MonoBehaviour {

    [SerializeField]
    private GameObject pf_line;

    public void CreateLine(int width,int height,float cellSize)
    {
        // Both sides of the parent use width, so the layout assumes a square board; height only
        // sets line lengths.
        this.transform.parent.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width * cellSize, width * cellSize);
        Gradient gradient = new Gradient();
        Gradient gradient2 = new Gradient();
        gradient.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.white, 1f) }, new GradientAlphaKey[] { new GradientAlphaKey(0.2f, 1f) });
        gradient2.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.white, 1f) }, new GradientAlphaKey[] { new GradientAlphaKey(0.5f, 1f) });

        // Uses <= because width cells need width + 1 lines; width 15 creates 16, with major lines
        // at 0, 5, 10 and 15.
        for (int a = 0; a <= width; a++)
        {
            GameObject temp = Instantiate(pf_line,gameObject.transform);
            LineRenderer lr = temp.GetComponent<LineRenderer>();
            lr.sortingOrder = 2;
            if (a % 5 == 0)
            {
                // Major vertical lines start at y 140, above the board; minor ones start at its
                // top edge, y 0.
                lr.SetPosition(0,new Vector3(a * cellSize, 140));
                lr.SetPosition(1, new Vector3(a * cellSize, -height * cellSize));
                lr.colorGradient = gradient2;
                lr.startWidth = 0.02f;
                lr.endWidth = 0.02f;
            }
            else
            {
                lr.SetPosition(0, new Vector3(a * cellSize, 0));
                lr.SetPosition(1, new Vector3(a * cellSize, -height * cellSize));
                lr.colorGradient = gradient;
            }
        }
        for (int a = 0; a <= height; a++)
        {
            GameObject temp = Instantiate(pf_line, gameObject.transform);
            LineRenderer lr = temp.GetComponent<LineRenderer>();
            lr.sortingOrder = 2;
            if (a % 5 == 0)
            {
                // Major horizontal lines start at x -113, left of the board.
                lr.SetPosition(0, new Vector3(-113, -a * cellSize));
                lr.SetPosition(1, new Vector3(width * cellSize, -a * cellSize));
                lr.colorGradient = gradient2;
                lr.startWidth = 0.02f;
                lr.endWidth = 0.02f;
            }
            else
            {
                lr.SetPosition(0, new Vector3(0, -a * cellSize));
                lr.SetPosition(1, new Vector3(width * cellSize, -a * cellSize));
                lr.colorGradient = gradient;
            }
        }
    }
}
