/*
 * Scores a gesture against gesture classes with a linear discriminant and picks the highest score.
 * The constructor pools the classes' covariance matrices and inverts the result with InvertMatrix.
 * calculateWeights turns that inverse and a class's average features into the class weights,
 * either for every class in addGestureClass or on demand in calculateVc. classifyGesture scores
 * every class and keeps the scores for getCalculatedVcs. When rejection is on, it may return null
 * for an ambiguous or distant gesture.
 */
using System;
using System.Collections.Generic;

namespace Silverbolt
{
    class RubineClassifier
    {
        private List<GestureClass> gestureClasses;
        private bool rejectionEnabled = false;
        /// <summary>
        /// Built once in the constructor from the classes present at that time; addGestureClass and
        /// calculateWeights reuse it as it is.
        /// </summary>
        private float[,] inverseCommonCovarianceMatrix;
        /// <summary>
        /// Refilled by each classifyGesture call with one score per class, in list order; null
        /// until the first call.
        /// </summary>
        private float[] calculatedVcs;

        public RubineClassifier(List<GestureClass> gestureClasses)
        {
            this.gestureClasses = gestureClasses;
            inverseCommonCovarianceMatrix = calculateInverseCommonCovarianceMatrix();
        }

        public void addGestureClass(GestureClass newGestureClass)
        {
            gestureClasses.Add(newGestureClass);
            // Reweights every class, the new one included, against the inverse matrix built in the
            // constructor.
            foreach (GestureClass gestureClass in gestureClasses)
            {
                calculateWeights(gestureClass);
            }
        }

        public float[] getCalculatedVcs()
        {
            return calculatedVcs;
        }

        public GestureClass classifyGesture(Gesture inputGesture)
        {
            float maxVc = float.NegativeInfinity;
            GestureClass classText = null;
            calculatedVcs = new float[gestureClasses.Count];
            int index = 0;
            foreach (GestureClass gestureClass in gestureClasses)
            {
                float Vc = calculateVc(inputGesture, gestureClass);
                calculatedVcs[index] = Vc;
                // Because the test is >=, a later class wins a tie; with no classes, or only NaN
                // scores, classText stays null.
                if (Vc >= maxVc)
                {
                    maxVc = Vc;
                    classText = gestureClass;
                }
                index++;
            }

            if (rejectionEnabled)
            {
                float denominator = 0.0f;
                for (int i = 0; i < calculatedVcs.Length; i++)
                {
                    // Subtracting maxVc keeps every exponent at or below 0, so Exp cannot
                    // overflow, and 1/denominator is then the softmax probability of the winner.
                    // For example, scores 5 and 3 give 1/(1+e^-2), about 0.88, which is rejected
                    // as ambiguous; scores 5 and 1 give about 0.98, which passes.
                    denominator += (float)Math.Exp(calculatedVcs[i]
                        - maxVc);
                }
                float probability = 1.0f / denominator;
                if (probability < 0.95)
                {
                    Console.WriteLine("Ambiguous");
                    return null;
                }

                float malhanobisDistance = 0;
                for (int u = 0; u < Gesture.NUMBER_OF_FEATURES; u++)
                {
                    for (int v = 0; v < Gesture.NUMBER_OF_FEATURES; v++)
                    {
                        float[] gestureFeatures = inputGesture.getFeatures();
                        float[] averageFeatures = classText.getAverageFeatures();

                        // Accumulates the squared Mahalanobis distance between the gesture's
                        // features and the winning class's average features, using the pooled
                        // inverse covariance.
                        malhanobisDistance += inverseCommonCovarianceMatrix[u,v]
                            *(gestureFeatures[u] - averageFeatures[u])
                            *(gestureFeatures[v] - averageFeatures[v]);
                    }
                }
                Console.WriteLine(malhanobisDistance);
                Console.WriteLine(((0.5f)*Gesture.NUMBER_OF_FEATURES
                    *Gesture.NUMBER_OF_FEATURES));
                // The threshold is half the square of the feature count: 0.5*8*8 = 32 with eight
                // features.
                if (malhanobisDistance > ((0.5f)*Gesture.NUMBER_OF_FEATURES
                    *Gesture.NUMBER_OF_FEATURES))
                {
                    Console.WriteLine("Outlier");
                    return null;
                }
            }

            return classText;
        }

        /// <summary>
        /// Computes w as the inverse matrix times the class average; the loop reads column i, which
        /// equals row i when the matrix is symmetric. w0 is minus half of w dotted with the
        /// average. Both are then stored on the class.
        /// </summary>
        private void calculateWeights(GestureClass gestureClass)
        {
            float w0;
            float[] inverseCovarianceDotAverage =
                new float[Gesture.NUMBER_OF_FEATURES];
            for (int i = 0; i < Gesture.NUMBER_OF_FEATURES; i++)
            {
                float accum = 0;
                for (int j = 0; j < Gesture.NUMBER_OF_FEATURES; j++)
                {
                    accum += inverseCommonCovarianceMatrix[j,i]
                        *gestureClass.getAverageFeatures()[j];
                }
                inverseCovarianceDotAverage[i] = accum;
            }

            w0 = 0;
            for (int i = 0; i < Gesture.NUMBER_OF_FEATURES; i++)
            {
                w0 += (inverseCovarianceDotAverage[i]
                    *gestureClass.getAverageFeatures()[i]);
            }
            w0 /= -2.0f;

            gestureClass.setWeights(w0, inverseCovarianceDotAverage);
        }

        /// <summary>
        /// Sums every class's covariance matrix entry by entry and divides by total training
        /// examples minus the number of classes, then inverts; 3 classes of 10 examples divide by
        /// 27. If the totals are equal, float division by zero yields infinities or NaN.
        /// </summary>
        private float[,] calculateInverseCommonCovarianceMatrix()
        {
            //f features
            int f = Gesture.NUMBER_OF_FEATURES;
            int w = Gesture.NUMBER_OF_FEATURES;
            int numberOfTrainingExamples = 0;
            foreach (GestureClass gestureClass in gestureClasses)
            {
                numberOfTrainingExamples
                    += gestureClass.getTrainingExamples().Count;
            }
            float[,] commonCovarianceMatrix =
                new float[Gesture.NUMBER_OF_FEATURES,
                Gesture.NUMBER_OF_FEATURES];
            for (int feature1 = 0; feature1 < Gesture.NUMBER_OF_FEATURES;
                feature1++)
            {
                for (int feature2 = 0; feature2 < Gesture.NUMBER_OF_FEATURES;
                    feature2++)
                {
                    float sum = 0;
                    foreach (GestureClass gestureClass in gestureClasses)
                    {
                        sum += gestureClass.getCovarianceMatrix()[feature1,
                            feature2];
                    }
                    commonCovarianceMatrix[feature1,feature2] = sum/(-gestureClasses.Count + numberOfTrainingExamples);
                }
            }
            return InvertMatrix(commonCovarianceMatrix);
        }

        private float calculateVc(Gesture inputGesture,
            GestureClass compareGestureClass)
        {
            float[] weights = compareGestureClass.getWeights();

            // A class without weights gets them computed here, so classification works even if
            // addGestureClass was never called.
            if (weights == null) {

                calculateWeights(compareGestureClass);
                weights = compareGestureClass.getWeights();

            }
            float wc0 = compareGestureClass.getWc0();



            // The score is w0 plus the dot product of the class weights with the gesture's
            // features.
            for (int i = 0; i < weights.Length; i++)
            {
                wc0 += weights[i]*inputGesture.getFeatures()[i];
            }
            return wc0;
        }

        public void setRejection(bool newRejectionState)
        {
            rejectionEnabled = newRejectionState;
        }

        /// <summary>
        /// Runs a Gauss-Jordan style inversion on a copy, so the caller's matrix is left untouched.
        /// The size is taken from the column count, so the input is treated as square.
        /// </summary>
        public static float[,] InvertMatrix(float[,] matrix)
        {
            matrix = (float[,])matrix.Clone();
            int size = matrix.GetLength(1);
            float[,] inverse = new float[size, size];

            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                    inverse[i, j] = 0.0f;
                inverse[i, i] = 1.0f;
            }

            // For each row, the first nonzero column of its current values is the pivot. Every
            // other row has that column cleared by adding a multiple of this row, and the same row
            // operation is applied to inverse. An all-zero row, as in a singular matrix, is
            // skipped.
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    if (Math.Abs(matrix[i,j]) > 0.0f)
                    {
                        float divideFactor = matrix[i, j];
                        for (int i2 = 0; i2 < size; i2++)
                        {
                            if (i2 != i)
                            {
                                float otherDivideFactor = matrix[i2, j];
                                float factor = -otherDivideFactor / divideFactor;
                                for (int j2 = 0; j2 < size; j2++)
                                {
                                    if (j2 == j)
                                    {
                                        matrix[i2, j2] = 0.0f;
                                    }
                                    else
                                    {
                                        matrix[i2,j2] += matrix[i,j2]*factor;
                                    }
                                    inverse[i2,j2] += inverse[i,j2]*factor;
                                }
                            }
                        }
                        break;
                    }
                }
            }
            // Divides each row by its first nonzero entry, so the pivot becomes 1. For example,
            // [[2,1],[1,1]] reaches diag(2, 0.5) with inverse rows [2,-2] and [-0.5,1], which
            // scale to [1,-1] and [-1,2].
            for (int i = 0; i < size; i++)
            {
                float divideFactor = 0.0f;
                for (int j = 0; j < size; j++)
                {
                    if (Math.Abs(matrix[i, j]) > 0.0f)
                    {
                        divideFactor = matrix[i,j];
                        break;
                    }
                }
                if (divideFactor != 0.0f)
                {
                    for (int j = 0; j < size; j++)
                    {
                        inverse[i,j] /= divideFactor;
                        matrix[i,j] /= divideFactor;
                    }
                }
            }
            return inverse;
        }

    }
}
