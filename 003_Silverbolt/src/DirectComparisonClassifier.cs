/*
 * Classifies a gesture by the nearest class average. Each class gets a score, which is the sum
 * over the input's features of the relative difference between the input and that class's average
 * features, and the lowest score wins. setGestureClasses must run before classifyGesture, because
 * it stores the list and sizes the score array to the list's length at that moment.
 */
using System;
using System.Collections.Generic;

namespace Silverbolt
{
    class DirectComparisonClassifier : GestureClassifier
    {
        public static String NAME = "Direct Comparison";
        private List<GestureClass> gestureClasses;
        private float[] comparisonScores;

        public DirectComparisonClassifier(){}

        public String getName()
        {
            return NAME;
        }

        public DirectComparisonClassifier(List<GestureClass> gestureClasses)
        {
            setGestureClasses(gestureClasses);
        }

        public void setGestureClasses(List<GestureClass> gestureClasses)
        {
            this.gestureClasses = gestureClasses;
            // The array has one slot per class, and classifyGesture writes slot n for the nth
            // class in the list, so the list should not grow after this call.
            comparisonScores = new float[gestureClasses.Count];
        }
        public GestureClass classifyGesture(Gesture inputGesture)
        {
            int cnt = 0;
            foreach (GestureClass gestureClass in gestureClasses)
            {
                float[] presentFeatures = gestureClass.getAverageFeatures();
                float[] inFeatures = inputGesture.getFeatures();
                float score = 0;

                for (int i = 0; i < inFeatures.Length; i++)
                {
                    // The score sums relative differences from the class mean, and lower is
                    // better. Example: a mean of 200 and an input of 150 add 0.25. Equal values add
                    // nothing, so a zero mean gives Infinity only for a nonzero input.
                    if (presentFeatures[i] != inFeatures[i])
                        score += Math.Abs((presentFeatures[i] - inFeatures[i])/presentFeatures[i]);
                }

                comparisonScores[cnt] = score;
                ++cnt;
            }

            int bestGesture = 0;
            float bestScore = float.PositiveInfinity;
            // The comparison is strict less-than, so a tie keeps the earliest class. If no score
            // is below Infinity (all are Infinity or NaN), the first class is returned.
            for (int i = 0; i < comparisonScores.Length; ++i)
            {
                if (comparisonScores[i] < bestScore)
                {
                    bestScore = comparisonScores[i];
                    bestGesture = i;
                }
            }
            return gestureClasses[bestGesture];
        }

        public override string ToString()
        {
            return NAME;
        }
    }
}
