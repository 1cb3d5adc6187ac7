/*
 * Scatters random points in a ring sector around a centre, giving the raw positions of splash
 * dots. The full GenPoints overload does the work; the shorter ones fill in default distance
 * factors of 1.02 and 1.5 of the radius and a default of 20 points.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Wii_splash{
    class SplashPoints
    {
	private const float DIST_BEGIN_FACTOR = 1.02f;  /// < factor for DIST at which the dots start
	private const float DIST_END_FATOR = 1.5f;	/// < factor for DIST at which the dots end
	private const int DENSITY = 20;

	public static List<PointF> GenPoints(PointF centre, float circleRadius, float distBeginFact, float distEndFact, double angleBegin, double angleEnd, int density, bool isWeighted){
		List<PointF> points = new List<PointF>(density);

		PointF newPoint;
		// Distance from the centre is dist1 plus a random fraction of distD: radius 10 gives dist1
		// 10.2 and distD 4.8, so a CenRandom of 0.5 puts the point 12.6 away.
		float dist1 = circleRadius * distBeginFact;
		float distD = circleRadius * distEndFact - circleRadius * distBeginFact;
		double angleD = angleEnd - angleBegin;

		for(int n = 0; n < density; n++){
		    float dist = dist1 + (float)Rand.CenRandom() * distD;
		    double angle = 0;
		    
		    // Calculate dist and angle from center
		    if(isWeighted){
			// Weighted angles use Rand.CenRandom, unweighted ones Rand.NextDouble, each scaled
			// into the span from angleBegin to angleEnd.
			angle = (double)(angleBegin + Rand.CenRandom() * angleD);
		    }else{
			angle = (double)(angleBegin + Rand.NextDouble() * angleD);
		    }

		    float x = 0;
		    float y = 0;

		    // Calculate point using trig
		    x = centre.X+ dist * (float)Math.Sin(angle);
		    // Angle 0 points straight up on screen since y grows downward, and angles grow
		    // clockwise: pi/2 puts the point dist to the right of the centre.
		    y = centre.Y- dist * (float)Math.Cos(angle);

		    // Add point
		    points.Add(new PointF(x, y));
		}
		return points;
	}

	public static List<PointF> GenPoints(PointF centre, float circleRadius, double angleBegin, double angleEnd, int density, bool isWeighted){
		return GenPoints(centre, circleRadius,DIST_BEGIN_FACTOR, DIST_END_FATOR, angleBegin, angleEnd, density, isWeighted);
	}

	public static List<PointF> GenPoints(PointF centre, float circleRadius, double angleBegin, double angleEnd, bool isWeighted){
		return GenPoints(centre, circleRadius, angleBegin, angleEnd, DENSITY, isWeighted);
	}
    }
}
