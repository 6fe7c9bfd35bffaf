/*
 * One node of a level's flight path. Each node links to the nodes before and after it
 * (controlPoint), and the path from a node to each next node is a cubic Bezier segment whose
 * handles follow the neighbouring nodes (Catmull-Rom tangents), so the path runs smoothly through
 * every node. Positions along the path are measured by arc length, sampled per segment.
 */
using UnityEngine;

public class BezierPath : MonoBehaviour
{
    [System.Serializable]
    public class BezierControlPoint
    {
        public BezierPath[] prevPoints = new BezierPath[0];
        public BezierPath[] nextPoints = new BezierPath[0];
    }

    public class BezierPathPoint
    {
        public Vector3 position;
        public Quaternion rotation;
        public int currentNextPoint; //index of the next node in currentPath's nextPoints
        public float distanceFromStart; //arc length from currentPath's node
        public float distanceToNextPoint; //arc length left to the next node
        public BezierPath currentPath; //node the segment starts at, null past the last node
    }

    private const int SEGMENT_SAMPLES = 32;

    public BezierControlPoint controlPoint = new BezierControlPoint();

    //Places the point distanceFromStart along the path from this node, going on through the next nodes
    public void Evaluate(float distanceFromStart, ref BezierPathPoint point)
    {
        BezierPath path = this;
        int nextIndex = point.currentNextPoint;
        float distance = distanceFromStart;

        point.position = transform.position;
        point.rotation = transform.rotation;
        point.distanceFromStart = 0;
        point.distanceToNextPoint = 0;

        while (path.controlPoint.nextPoints.Length > 0)
        {
            Vector3[] segment = path.GetSegment(nextIndex);
            float[] lengths = GetArcLengths(segment);
            float length = lengths[SEGMENT_SAMPLES];
            float along = Mathf.Min(distance, length);

            float t = ArcLengthToParameter(lengths, along);
            point.position = BezierPosition(segment, t);
            point.rotation = TangentRotation(segment, t, point.rotation);
            point.currentNextPoint = nextIndex;
            point.distanceFromStart = along;
            point.distanceToNextPoint = length - along;
            point.currentPath = path;

            if (distance <= length)
                return;

            distance -= length;
            path = path.controlPoint.nextPoints[nextIndex];
            nextIndex = 0;
        }

        point.currentPath = null;
    }

    //Nearest point to position on the segment from this node to the point's next node
    public BezierPathPoint ClosestPointOnBezier(Vector3 position, BezierPathPoint point)
    {
        if (controlPoint.nextPoints.Length == 0)
            return null;

        Vector3[] segment = GetSegment(point.currentNextPoint);
        float[] lengths = GetArcLengths(segment);

        float bestSqrDistance = float.MaxValue;
        float bestT = 0;
        float bestLength = 0;
        Vector3 start = segment[0];
        for (int i = 0; i < SEGMENT_SAMPLES; i++)
        {
            Vector3 end = BezierPosition(segment, (i + 1) / (float)SEGMENT_SAMPLES);
            Vector3 chord = end - start;
            float fraction = chord.sqrMagnitude > 0 ? Mathf.Clamp01(Vector3.Dot(position - start, chord) / chord.sqrMagnitude) : 0;
            float sqrDistance = (start + chord * fraction - position).sqrMagnitude;
            if (sqrDistance < bestSqrDistance)
            {
                bestSqrDistance = sqrDistance;
                bestT = (i + fraction) / SEGMENT_SAMPLES;
                bestLength = Mathf.Lerp(lengths[i], lengths[i + 1], fraction);
            }
            start = end;
        }

        BezierPathPoint closest = new BezierPathPoint();
        closest.position = BezierPosition(segment, bestT);
        closest.rotation = TangentRotation(segment, bestT, point.rotation);
        closest.currentNextPoint = point.currentNextPoint;
        closest.distanceFromStart = bestLength;
        closest.distanceToNextPoint = lengths[SEGMENT_SAMPLES] - bestLength;
        closest.currentPath = this;
        return closest;
    }

    //The four Bezier points from this node to nextPoints[nextIndex]
    private Vector3[] GetSegment(int nextIndex)
    {
        BezierPath next = controlPoint.nextPoints[nextIndex];
        Vector3 from = transform.position;
        Vector3 to = next.transform.position;
        Vector3 beforeFrom = controlPoint.prevPoints.Length > 0 ? controlPoint.prevPoints[0].transform.position : from;
        Vector3 afterTo = next.controlPoint.nextPoints.Length > 0 ? next.controlPoint.nextPoints[0].transform.position : to;

        return new Vector3[] { from, from + (to - beforeFrom) / 6f, to - (afterTo - from) / 6f, to };
    }

    //Cumulative length of the sampled segment at each sample
    private static float[] GetArcLengths(Vector3[] segment)
    {
        float[] lengths = new float[SEGMENT_SAMPLES + 1];
        Vector3 previous = segment[0];
        for (int i = 1; i <= SEGMENT_SAMPLES; i++)
        {
            Vector3 current = BezierPosition(segment, i / (float)SEGMENT_SAMPLES);
            lengths[i] = lengths[i - 1] + Vector3.Distance(previous, current);
            previous = current;
        }
        return lengths;
    }

    private static float ArcLengthToParameter(float[] lengths, float along)
    {
        for (int i = 0; i < SEGMENT_SAMPLES; i++)
        {
            if (along <= lengths[i + 1])
            {
                float sampleLength = lengths[i + 1] - lengths[i];
                float fraction = sampleLength > 0 ? (along - lengths[i]) / sampleLength : 0;
                return (i + fraction) / SEGMENT_SAMPLES;
            }
        }
        return 1;
    }

    private static Vector3 BezierPosition(Vector3[] p, float t)
    {
        float u = 1 - t;
        return u * u * u * p[0] + 3 * u * u * t * p[1] + 3 * u * t * t * p[2] + t * t * t * p[3];
    }

    //Looks along the curve; keeps the given rotation where the curve has no direction
    private static Quaternion TangentRotation(Vector3[] p, float t, Quaternion fallback)
    {
        float u = 1 - t;
        Vector3 tangent = 3 * u * u * (p[1] - p[0]) + 6 * u * t * (p[2] - p[1]) + 3 * t * t * (p[3] - p[2]);
        return tangent.sqrMagnitude > 0 ? Quaternion.LookRotation(tangent) : fallback;
    }
}
