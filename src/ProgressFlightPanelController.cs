/*
 * Drives a vertical flight progress bar in which y moves from the handle's start y (0%) to the
 * finish icon's y (100%) as y = start - (start - finish) * fraction. Init must run first: it
 * measures the level path as straight segments between its points, places each checkpoint at its
 * cumulative fraction, and restores progress for chapters already passed. Each frame, Update
 * interpolates the glider's fraction within its current segment and eases the handle toward it,
 * lighting a checkpoint whenever a segment is finished. The speed and distance texts are refreshed
 * until the glider reaches the finish.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgressFlightPanelController : MonoBehaviour
{
    GameplayMainCanvas gameplayMainCanvas;
    LevelController levelController;

    public RectTransform progressHandle;
    public RectTransform finishIcon;
    public RectTransform checkpointAnimation;
    public RectTransform[] checkpoints;
    public Color activeChapterColor;
    public Color inactiveChapterColor;

    public Text tfSpeed;
    public Text tfDistanceMeters;
    public Text tfDistanceKilometers;
    

    float initHandlePosition;
    float maxHandlePosition;
    Vector3 endPos;
    Vector3 startPos;
    float totalDistance;
    List<BezierPath> points;
    int currentChapter;

    /// <summary>
    /// Current segment runs from points[distanceIndex - 1] to points[distanceIndex].
    /// </summary>
    private int distanceIndex = 1;
    /// <summary>
    /// distances[i] holds the length of segment i and distancesPrc[i] the fraction of the total
    /// path reached at point i; both lists are indexed like points.
    /// </summary>
    List<float> distances;
    List<float> distancesPrc;
    private float previousFlightDistancePrc;

    private void Awake()
    {
        gameplayMainCanvas = transform.parent.GetComponent<GameplayMainCanvas>();
        gameplayMainCanvas.OnSetProgressFlightPanelCanvasControllerReference(this);
        // These two cached y values define the bar's range, so the layout must already place the
        // handle at the start and the icon at the finish.
        initHandlePosition = progressHandle.anchoredPosition.y;
        maxHandlePosition = finishIcon.anchoredPosition.y;
    }

    public void Init(LevelController lc)
    {
        levelController = lc;
        currentChapter = levelController.GetCurrentChapter();
        points = levelController.GetPathSplinePoints();
        startPos = points[0].transform.position;
        endPos = points[points.Count - 1].transform.position;
        totalDistance = 0f;
        for(int i=1; i < points.Count; i++)
        {
            totalDistance += Vector3.Distance(points[i].transform.position, points[i - 1].transform.position); ;
        }

        float accumulation = 0f;
        distances = new List<float>();
        distances.Add(0f);
        distancesPrc = new List<float>();
        distancesPrc.Add(0);
        float accumulationPrc = 0;
        // Only intermediate points get checkpoints, so checkpoints needs at least points.Count - 2
        // entries. Example: points 0, 100 and 300 along the path give total 300; at i = 1 the
        // segment is 100, prc = 1/3, and checkpoint 0 sits a third of the way up.
        for(int i=1;i< points.Count-1; i++)
        {
            float distance = Vector3.Distance(points[i].transform.position, points[i - 1].transform.position);
            accumulation += distance;
            distances.Add(distance);
            float prc = accumulation / totalDistance;
            distancesPrc.Add(prc);
            float drawPrc = distance / totalDistance;
            accumulationPrc += drawPrc;
            checkpoints[i - 1].anchoredPosition = new Vector2(0, initHandlePosition - ((initHandlePosition - maxHandlePosition) * prc));
            // Chapters below the current one are lit, and the handle is snapped to the current
            // chapter's checkpoint.
            if (currentChapter > i-1)
                HighlightCheckpoint(i-1);
            if (currentChapter == i)
            {
                float handleY = initHandlePosition - ((initHandlePosition - maxHandlePosition) * accumulationPrc);
                progressHandle.anchoredPosition = new Vector2(0, handleY);
            }
        }

        // With only start and finish there are no checkpoints, so the handle starts at 0%.
        if (points.Count == 2)
            progressHandle.anchoredPosition = new Vector2(0, initHandlePosition);
       
        // The final segment is whatever remains. In the example above it is 200, so the lists
        // become distances [0, 100, 200] and distancesPrc [0, 1/3, 1].
        distances.Add(totalDistance - accumulation);
        distancesPrc.Add(1f);
    }

    void Update()
    {
        UpdateStats();

        // Progress uses straight-line distance from the segment start. Example: 50 units past
        // point 1 on the 200 segment gives ratio 0.25 and fraction 1/3 + (2/3) * 0.25 = 0.5.
        float fromIntermedialPoint = Vector3.Distance(points[distanceIndex - 1].transform.position, gameplayMainCanvas.GetGliderCurrentPosition());
        float baseStagedDistancePrc = distancesPrc[distanceIndex - 1];
        float stagedDistancePrc = distancesPrc[distanceIndex] - baseStagedDistancePrc;
        float progressionRatio = fromIntermedialPoint / distances[distanceIndex];
        float flightDistancePrc = baseStagedDistancePrc + stagedDistancePrc * progressionRatio;

        Vector3 prePos = points[distanceIndex - 1].transform.position;
        // Once the glider is farther from the segment start than the segment's length, the segment
        // counts as done and its end checkpoint lights up; the last segment ends at the finish, which
        // has no checkpoint.
        if (distanceIndex < distances.Count - 1 && Vector3.Distance(prePos, gameplayMainCanvas.GetGliderCurrentPosition()) > distances[distanceIndex])
        { 
            HighlightCheckpoint(distanceIndex - 1);
            distanceIndex++;
        }


       
        float yValue = initHandlePosition - ((initHandlePosition - maxHandlePosition) * flightDistancePrc);
        // Moves the handle a Time.deltaTime share of the remaining gap each frame, so it glides
        // toward the target instead of jumping.
        float hPos = Mathf.Lerp(progressHandle.anchoredPosition.y, yValue, Time.deltaTime);
        progressHandle.anchoredPosition = new Vector2(0, hPos);
    }

    void UpdateStats()
    {
        if (!gameplayMainCanvas.GetGliderReachedFinish())
        {
            tfSpeed.text = "" + gameplayMainCanvas.GetGliderSpeed();
            int distanceMeters = Mathf.RoundToInt(gameplayMainCanvas.GetGliderDistance());
            // Splits whole meters into kilometers and a zero-padded remainder. For example, 12345
            // shows "12" and "345", while 7 shows an empty kilometer field and "007".
            if (distanceMeters / 1000 == 0)
                tfDistanceKilometers.text = string.Empty;
            else
                tfDistanceKilometers.text = "" + (distanceMeters / 1000);
            
            tfDistanceMeters.text = (distanceMeters % 1000).ToString("000");
        }
    }

    /// <summary>
    /// Resets the segment index and dims every checkpoint; the handle position is left as it is.
    /// </summary>
    public void OnRestart()
    {
        distanceIndex = 1;
        foreach (RectTransform rt in checkpoints)
        {
            rt.transform.Find("ChapterNr").GetComponent<Text>().color = inactiveChapterColor;
            rt.transform.Find("Detail").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each checkpoint needs children named "ChapterNr" (with a Text) and "Detail".
    /// </summary>
    void HighlightCheckpoint(int index)
    {
        checkpoints[index].transform.Find("ChapterNr").GetComponent<Text>().color = activeChapterColor;
        checkpoints[index].transform.Find("Detail").gameObject.SetActive(true);
    }

    public void ShowAnimationCheckpoint(int chapter)
    {
        // Chapters below the current one are skipped. Otherwise the marker moves to the
        // checkpoint's y, keeps its x, and restarts "CheckpointReach" from the beginning.
        if(chapter >= levelController.GetCurrentChapter())
        { 
            checkpointAnimation.gameObject.SetActive(true);
            checkpointAnimation.anchoredPosition = new Vector2(checkpointAnimation.anchoredPosition.x, checkpoints[chapter].anchoredPosition.y);
            checkpointAnimation.GetComponent<Animator>().Play("CheckpointReach", -1, 0);
        }
    }
}
