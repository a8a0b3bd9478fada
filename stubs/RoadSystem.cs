// Stand-in for the Bezier road system package, which is not to be had here: roads of cubic Bezier
// segments, sampled evenly by arc length, and the road system's nearest-point query.
using System.Collections.Generic;
using Barmetler.Bezier;
using UnityEngine;

namespace Barmetler.Bezier {
public struct OrientedPoint {
    public Vector3 position;
    public Vector3 forward;

    public OrientedPoint(Vector3 position, Vector3 forward) {
        this.position = position;
        this.forward = forward;
    }

    public OrientedPoint ToWorldSpace(Transform transform) =>
        new OrientedPoint(transform.TransformPoint(position), transform.TransformDirection(forward));
}
}

namespace Barmetler.RoadSystem {
public class Road : Component {
    /// <summary>
    /// Control points in local space: an anchor, then two controls and an anchor for each
    /// segment. A circuit's last anchor is its first.
    /// </summary>
    public List<Vector3> points = new List<Vector3>();

    /// <summary>
    /// Points `spacing` apart along the road from its first anchor, in local space, facing
    /// along it. Each segment is walked in 100 steps times resolution.
    /// </summary>
    public OrientedPoint[] GetEvenlySpacedPoints(float spacing, float resolution = 1) {
        var result = new List<OrientedPoint> { new OrientedPoint(points[0], Tangent(0, 0)) };
        var previous = points[0];
        float sinceLast = 0;
        for(int segment = 0; segment + 3 < points.Count; segment += 3) {
            int steps = (int)System.Math.Ceiling(100 * resolution);
            for(int i = 1; i <= steps; i++) {
                float t = i / (float)steps;
                var point = Point(segment, t);
                float step = Vector3.Distance(previous, point);
                while(sinceLast + step >= spacing) {
                    previous += (point - previous).normalized * (spacing - sinceLast);
                    step -= spacing - sinceLast;
                    sinceLast = 0;
                    result.Add(new OrientedPoint(previous, Tangent(segment, t)));
                }
                sinceLast += step;
                previous = point;
            }
        }
        return result.ToArray();
    }

    Vector3 Point(int segment, float t) {
        float u = 1 - t;
        return u * u * u * points[segment] + 3 * u * u * t * points[segment + 1] + 3 * u * t * t * points[segment + 2] + t * t * t * points[segment + 3];
    }

    Vector3 Tangent(int segment, float t) {
        float u = 1 - t;
        return (3 * u * u * (points[segment + 1] - points[segment]) + 6 * u * t * (points[segment + 2] - points[segment + 1]) + 3 * t * t * (points[segment + 3] - points[segment + 2])).normalized;
    }
}

public class RoadSystem : Component {
    public Road[] Roads = new Road[0];

    /// <summary>
    /// The nearest of every road's points spaced stepSize apart, in world space, with height
    /// differences scaled by yScale; returns its distance.
    /// </summary>
    public float GetMinDistance(Vector3 worldPosition, float stepSize, float yScale, out Road closestRoad, out Vector3 closestPoint, out float distanceAlongRoad) {
        float best = float.PositiveInfinity;
        closestRoad = null;
        closestPoint = Vector3.zero;
        distanceAlongRoad = 0;
        foreach(var road in Roads) {
            var points = road.GetEvenlySpacedPoints(stepSize);
            for(int i = 0; i < points.Length; i++) {
                var point = points[i].ToWorldSpace(road.transform).position;
                var delta = point - worldPosition;
                delta.y *= yScale;
                if(delta.magnitude < best) {
                    best = delta.magnitude;
                    closestRoad = road;
                    closestPoint = point;
                    distanceAlongRoad = i * stepSize;
                }
            }
        }
        return best;
    }
}
}
