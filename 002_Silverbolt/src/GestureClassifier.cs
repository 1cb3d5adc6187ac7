/*
 * Linear gesture classifier: each class scores an input as wc0 plus the dot product of its weights
 * with the input's features, and the highest score wins. Weights come from the inverse of a common
 * covariance matrix pooled over all classes, applied to the class's mean features, so adding a
 * class changes every class's weights. An optional rejection step turns the scores into an
 * estimated probability for the winner and returns null when it is below 0.95.
 */
using System;
using System.Collections.Generic;

namespace Silverbolt
{
    class GestureClassifier
    {
        private List<GestureClass> gestureClasses;
        private bool rejectionEnabled = false;

        public GestureClassifier(List<GestureClass> gestureClasses)
        {
            this.gestureClasses = gestureClasses;
        }

        public void addGestureClass(GestureClass newGestureClass)
        {
            gestureClasses.Add(newGestureClass);
            foreach (GestureClass gestureClass in gestureClasses)
                calculateWeights(gestureClass);
        }

        /// <summary>
        /// Ties go to the later class because of &gt;=; with no classes the result is null.
        /// </summary>
        public GestureClass classifyGesture(Gesture inputGesture)
        {
            double bestValueSeen = Double.NegativeInfinity;
            GestureClass bestGestureClass = null;
            double[] expontentialSum = new double[gestureClasses.Count];
            int i = 0;
            double vc;
            foreach (GestureClass gestureClass in gestureClasses)
            {
                vc = calculateVc(inputGesture, gestureClass);
                expontentialSum[i] = vc;
                if (vc >= bestValueSeen)
                {
                    bestValueSeen = vc;
                    bestGestureClass = gestureClass;
                }
                i++;
            }

            if (rejectionEnabled)
            {
                //rejection calculations
                double smallDenominator = 0.0;

                // Each term is exp(v_j - v_best), so the winner contributes 1 and exponents never
                // exceed 0. Scores 5 and 2 give 1/(1 + e^-3) ≈ 0.953, accepted; scores 5 and 3
                // give 1/(1 + e^-2) ≈ 0.881, rejected.
                for (int j = 0; j < expontentialSum.Length; j++)
                {
                    smallDenominator = smallDenominator + Math.Exp(expontentialSum[j] - bestValueSeen);
                }

                double p_c_o = 1.0 / smallDenominator;
                if (p_c_o < 0.95)
                {
                    //REJECT
                    return null;
                }
            }
            return bestGestureClass;
        }

        private double[,] calculateInverseCommonCovarianceMatrix()
        {
            double[,] commonCovarianceMatrix = new double[Gesture.NUMBER_OF_FEATURES, Gesture.NUMBER_OF_FEATURES];

            int totalNumberOfTrainingExamples = 0;
            foreach (GestureClass gestureClass in gestureClasses)
                totalNumberOfTrainingExamples += gestureClass.getTrainingExamples().Count;

            for (int i = 0; i < Gesture.NUMBER_OF_FEATURES; i++)
            {
                for (int j = 0; j < Gesture.NUMBER_OF_FEATURES; j++)
                {
                    double runningTotalAtPoint = 0.0;
                    foreach (GestureClass gestureClass in gestureClasses)
                    {
                        runningTotalAtPoint = runningTotalAtPoint + gestureClass.getCovarianceMatrix()[i, j];

                    }
                    // Pooled scatter divided by total examples minus class count: three classes of
                    // five examples each divide by 12. With one example per class the divisor is
                    // 0.
                    commonCovarianceMatrix[i, j] = runningTotalAtPoint / (-gestureClasses.Count + totalNumberOfTrainingExamples);
                }
            }
            return InvertMatrix(commonCovarianceMatrix);


        }


        private double calculateVc(Gesture inputGesture, GestureClass compareGestureClass)
        {
            double vc = compareGestureClass.getWc0();
            double[] weights = compareGestureClass.getWeights();
            // Weights are computed on first use and then kept on the class, so later scores reuse
            // them.
            if (weights == null)
            {
                calculateWeights(compareGestureClass);
                weights = compareGestureClass.getWeights();
            }
           
            for (int i = 0; i < weights.Length; i++)
            {
                vc = vc + weights[i] * inputGesture.getFeatures()[i];
            }
            return vc;

        }

        private void calculateWeights(GestureClass gestureClass)
        {
            // Each call rebuilds and inverts the common covariance from every class. Weight j is
            // the sum over i of inverse[i, j] times the class mean of feature i, and wc0 is minus
            // half the dot product of the weights with that mean.
            double[,] inverseCovariance = calculateInverseCommonCovarianceMatrix();
            double wc0;
            double [] weights = new double[Gesture.NUMBER_OF_FEATURES];
            for (int featureCounter = 0; featureCounter < Gesture.NUMBER_OF_FEATURES; featureCounter++)
            {
                double total = 0.0;
                for (int iterator = 0; iterator < Gesture.NUMBER_OF_FEATURES; iterator++)
                {
                    total = total + inverseCovariance[iterator, featureCounter] * gestureClass.getAverageFeatures()[iterator]; 
                }
                weights[featureCounter] = total;
            }

            wc0 = 0;
            for (int i = 0; i < Gesture.NUMBER_OF_FEATURES; i++)
                wc0 += weights[i] * gestureClass.getAverageFeatures()[i];

            wc0 /= -2.0;

            gestureClass.setWeights(wc0, weights);
        }

        public void setRejection(bool newRejectionState)
        {
            rejectionEnabled = newRejectionState;
        }

        //inner matrix pseudoinverse function
        public static double[,] InvertMatrix(double[,] matrix)
        {
            // Works on a copy, so the caller's matrix is left as it was; the result starts as the
            // identity and receives every row operation applied to the copy.
            matrix = (double[,])matrix.Clone();
            int p = matrix.GetLength(1);
            double[,] pseudoInverse = new double[p, p];

            for (int i = 0; i < p; i++)
            {
                for (int j = 0; j < p; j++)
                    pseudoInverse[i, j] = 0.0;
            }

            for (int i = 0; i < p; i++)
                pseudoInverse[i, i] = 1.0;

            // For each row i the first nonzero column k is the pivot b; every row except row k has
            // m = -matrix[j, k] / b times row i added to it, with column k set to 0.
            for (int i = 0; i < p; i++)
            {
                for (int k = 0; k < p; k++)
                {
                    if (Math.Abs(matrix[i, k]) > 0)
                    {
                        double b = matrix[i, k];
                        for (int j = 0; j < p; j++)
                        {
                            if (j == k)
                                continue;
                            double bl = matrix[j, k];
                            double m = -bl / b;
                            for (int i1 = 0; i1 < p; i1++)
                            {
                                if (i1 == k)
                                    matrix[j, i1] = 0.0;
                                else
                                    matrix[j, i1] = matrix[j, i1] + matrix[i, i1] * m;
                                pseudoInverse[j, i1] = pseudoInverse[j, i1] + pseudoInverse[i, i1] * m;
                            }
                        }
                        break;
                    }
                }
            }

            // fix diagonal
            for (int i = 0; i < p; i++)
            {
                // Each row is divided by its first nonzero entry, and rows that are all zero are
                // left as they are. For [[2, 0], [0, 4]] the elimination leaves both rows
                // unchanged and this step yields [[0.5, 0], [0, 0.25]].
                double b = 0.0;
                for (int j = 0; j < p; j++)
                    if (Math.Abs(matrix[i, j]) > 0)
                    {
                        b = matrix[i, j];
                        break;
                    }
                if (b != 0.0)
                {
                    for (int j = 0; j < p; j++)
                    {
                        pseudoInverse[i, j] = pseudoInverse[i, j] / b;
                        matrix[i, j] = matrix[i, j] / b;
                    }
                }
            }
            return pseudoInverse;
        }

    }
}
