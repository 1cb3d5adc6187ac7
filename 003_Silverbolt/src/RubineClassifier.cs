/*
 * Implements a linear classifier over the gesture features in the style of Rubine. Each class gets
 * weights computed from its average features and from the inverse of a covariance matrix pooled
 * over all classes. An input is scored per class as a constant plus a weighted sum of its
 * features. setGestureClasses must run before classifyGesture, because it builds the inverse
 * matrix that calculateWeights and the outlier check read. With rejection enabled, classifyGesture
 * returns null for inputs that are ambiguous between classes or far from the winning class's mean.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace Silverbolt
{
    class RubineClassifier : GestureClassifier
    {
        public static String NAME = "Rubine";
        private List<GestureClass> gestureClasses;
        /// <summary>
        /// Built in setGestureClasses; addGestureClass reuses it without rebuilding it.
        /// </summary>
        private float[,] inverseCommonCovarianceMatrix;
        private Boolean rejectionEnabled=false;
        /// <summary>
        /// Scores from the last classifyGesture call, in list order; null before the first call.
        /// </summary>
        private float[] calculatedVcs;

        public String getName(){
            return NAME;
        }
        public RubineClassifier(){ }

        public RubineClassifier(List<GestureClass> gestureClasses)
        {
            setGestureClasses(gestureClasses);
        }

        public void setGestureClasses(List<GestureClass> gestureClasses)
        {
            this.gestureClasses = gestureClasses;
            inverseCommonCovarianceMatrix = calculateInverseCommonCovarianceMatrix();
            foreach (GestureClass gestureClass in gestureClasses)
                calculateWeights(gestureClass);
        }

        public void addGestureClass(GestureClass newGestureClass)
        {
            gestureClasses.Add(newGestureClass);

            foreach (GestureClass gestureClass in gestureClasses)
            {
                // The weights of every class are recomputed with the inverse matrix from the last
                // setGestureClasses.
                calculateWeights(gestureClass);
            }
        }

        public float[] getCalculatedVcs()
        {
            return calculatedVcs;
        }

        public GestureClass classifyGesture(Gesture inputGesture)
        {
            float cvc = float.NegativeInfinity;
            GestureClass gestureClass1 = null;

            calculatedVcs = new float[gestureClasses.Count];
            int currentLocation=0;
            foreach(GestureClass gestureClass in gestureClasses)
            {
                float vc = calculateVc(inputGesture, gestureClass);
                calculatedVcs[currentLocation] = vc;

                // The comparison is >=, so a tie goes to the later class.
                if (vc >= cvc)
                {
                    cvc = vc;
                    gestureClass1 = gestureClass;
                }
                currentLocation++;
            }

            if (rejectionEnabled)
            {
                // Estimates the chance that the winner is right as 1 / Σ exp(vc − best). The
                // winner contributes exp(0) = 1, so the estimate is at most 1, and subtracting the
                // best score keeps every exponent at or below 0, so exp cannot overflow. For
                // example, scores 10 and 7 give 1 / (1 + e⁻³) ≈ 0.953, which is accepted. Scores
                // 10 and 8 give about 0.881, which is rejected as ambiguous.
                float denumerator=0;
                for(int i=0; i<calculatedVcs.Length;i++)
                {
                    denumerator+= (float)Math.Exp(calculatedVcs[i] - cvc);
                }
                float pAmbiguity=1/denumerator;
                if (pAmbiguity < 0.95)
                {
                    Console.WriteLine("Ambiguous");
                    return null;
                }

                //Outlier check
                float dSquared = 0;
                // Computes the squared Mahalanobis distance from the input to the winning class's
                // average features, using the pooled inverse covariance.
                for (int row = 0; row < Gesture.NUMBER_OF_FEATURES; row++)
                {
                    for (int column = 0; column < Gesture.NUMBER_OF_FEATURES; column++)
                    {
                        dSquared += inverseCommonCovarianceMatrix[row, column] * 
                            (inputGesture.getFeatures()[row] - gestureClass1.getAverageFeatures()[row]) *
                            (inputGesture.getFeatures()[column] - gestureClass1.getAverageFeatures()[column]);
                    }
                }

                Console.WriteLine(dSquared);
                Console.WriteLine(0.5 * Gesture.NUMBER_OF_FEATURES * Gesture.NUMBER_OF_FEATURES);
                // With eight features the outlier limit is 0.5 × 8 × 8 = 32, and a gesture beyond
                // it is rejected.
                if (dSquared > 0.5 * Gesture.NUMBER_OF_FEATURES * Gesture.NUMBER_OF_FEATURES)
                {
                    Console.WriteLine("Outlier");
                    return null;
                }
            }

            return gestureClass1;
        }

        private void calculateWeights(GestureClass gestureClass)
        {
            float wc0;
            // weights[c] is the sum over r of inv[r,c] times the class's mean of feature r.
            float[] weights = new float[Gesture.NUMBER_OF_FEATURES];
            for (int column = 0; column < Gesture.NUMBER_OF_FEATURES; column++)
            {
                float cumsum1 = 0;
                for (int row = 0; row < Gesture.NUMBER_OF_FEATURES; row++)
                {
                    cumsum1 += inverseCommonCovarianceMatrix[row,column] * gestureClass.getAverageFeatures()[row];
                }
                weights[column] = cumsum1;
            }

            wc0 = 0;
            for (int i = 0; i < Gesture.NUMBER_OF_FEATURES; i++)
            {
                wc0 += weights[i] * gestureClass.getAverageFeatures()[i];
            }
            // wc0 = −½ · (weights · mean), which makes vc a linear discriminant. For example,
            // weights (2, 1) and mean (3, 4) give wc0 = −(6 + 4)/2 = −5.
            wc0 /= -2;
            gestureClass.setWeights(wc0, weights);
        }

        //https://stackoverflow.com/questions/4390266/how-to-quickly-find-the-inverse-of-a-matrix-using-net
        private float[,] calculateInverseCommonCovarianceMatrix()
        {
            float[,] averageCovarianceMatrix = new float[Gesture.NUMBER_OF_FEATURES, Gesture.NUMBER_OF_FEATURES];
            float[,] comparisonPrecisionMatrix = new float[Gesture.NUMBER_OF_FEATURES, Gesture.NUMBER_OF_FEATURES];
            //Divides the Covariance Matrices by their degrees of freedom and sums them in the above matrix
            int numberOfTrainingExamples = 0;
            foreach (GestureClass gestureClass in gestureClasses)
            {
                // The total number of examples over all classes sets the divisor for the pooled
                // matrix.
                numberOfTrainingExamples += gestureClass.getTrainingExamples().Count;
            }

            for (int feature1 = 0; feature1 < Gesture.NUMBER_OF_FEATURES; feature1++)
            {
                for (int feature2 = 0; feature2 < Gesture.NUMBER_OF_FEATURES; feature2++)
                {
                    float cumSum = 0;
                    foreach (GestureClass gestureClass in gestureClasses)
                    {
                        cumSum += gestureClass.getCovarianceMatrix()[feature1, feature2];
                    }
                    // Pools the class scatter matrices and divides them by total examples minus
                    // the number of classes, so 3 classes of 10 examples each divide by 27. If
                    // every class has exactly one example, the divisor is 0 and float division
                    // gives infinities or NaN.
                    comparisonPrecisionMatrix[feature1, feature2] = cumSum / (-gestureClasses.Count + numberOfTrainingExamples);
                }
            }
            return InvertMatrix(comparisonPrecisionMatrix);
        }

        /*Calculates Vc for Rubine algorithm for a given input gesture.*/
        private float calculateVc(Gesture inputGesture, GestureClass compareGestureClass)
        {
            float vc;

            float[] weights = compareGestureClass.getWeights();
            // A class whose weights are still null, such as one added to the shared list after
            // setGestureClasses, gets weights on first use.
            if (weights == null)
            {
                calculateWeights(compareGestureClass);
                weights = compareGestureClass.getWeights();
            }
            vc = compareGestureClass.getWc0();

            for (int i = 0; i < weights.Length; i++)
            {
                // vc = wc0 + Σ weights[i]·features[i], and classifyGesture picks the highest vc.
                vc += weights[i] * inputGesture.getFeatures()[i];
            }
            return vc;
        }
        public void setRejection(Boolean newRejectionState)
        {
            rejectionEnabled = newRejectionState;
        }

        public override string ToString()
        {
            return NAME;
        }

        //Inverts Matrix found at: https://stackoverflow.com/questions/4390266/how-to-quickly-find-the-inverse-of-a-matrix-using-net
        public static float[,] InvertMatrix(float[,] matrix)
        {
            // Performs Gauss-Jordan elimination without row swaps. result starts as the identity
            // and receives every row operation applied to the copy, so once the copy is reduced,
            // result holds the inverse. Debug.Assert checks that the matrix is square only in
            // debug builds.
            Debug.Assert(matrix.GetLength(0) == matrix.GetLength(1), "Matrix must be square to invert!");

            // Clone the matrix, otherwise we will modify it
            matrix = (float[,])matrix.Clone();

            // Create result matrix. Initialized to default values
            int size = matrix.GetLength(1);
            float[,] result = new float[size, size];
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    result[i, j] = 0;
                }
                result[i, i] = 1;
            }

            // Matrix transforms from the matrix to the result will affect the whole row, including
            // the inverted matrix part. No need to launch separate procedures.
            for (int row = 0; row < size; row++)
            {
                // Each row takes its first nonzero entry as pivot and clears that column from
                // every other row, then breaks to the next row. A row that is entirely zero is
                // skipped.
                for (int column = 0; column < size; column++)
                {
                    if (Math.Abs(matrix[row, column]) > 0)
                    {
                        float coeff = matrix[row, column];

                        // Subtract it from other rows, thus null the column value
                        for (int i = 0; i < size; i++)
                        {
                            if (i != row)
                            {
                                float multiplier = -matrix[i, column] / coeff;
                                for (int j = 0; j < size; j++)
                                {
                                    if (j == column)
                                    {
                                        // The pivot column is set to exactly 0 rather than
                                        // computed, so no rounding remainder is left in it.
                                        matrix[i, j] = 0;
                                    }
                                    else
                                    {
                                        matrix[i, j] += matrix[row, j] * multiplier;
                                    }
                                    result[i, j] += result[row, j] * multiplier;
                                }
                            }
                        }
                        break;
                    }
                }
            }

            // Fit result into a proper formatMatrix
            for (int row = 0; row < size; row++)
            {
                // Divides each row of both matrices by the first nonzero entry left in that row of
                // the copy. For example, diag(2, 4) needs no elimination and becomes diag(0.5,
                // 0.25).
                float coeff = 0;
                for (int i = 0; i < size; i++)
                {
                    if (Math.Abs(matrix[row, i]) > 0)
                    {
                        coeff = matrix[row, i];
                        break;
                    }
                }

                // In this situation, coefficient is still 0, means all numbers in the row are 0
                if (coeff != 0)
                {
                    // Format all numbers in this row to preferred format
                    for (int i = 0; i < size; i++)
                    {
                        result[row, i] /= coeff;
                        matrix[row, i] /= coeff;
                    }
                }
            }

            return result;
        }
    }
}
