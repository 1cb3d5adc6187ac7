/*
 * Groups the training examples for one named gesture and keeps their per-feature mean and scatter
 * matrix up to date, recomputing both whenever an example is added or removed. The classifier
 * reads these statistics to build its common covariance and stores the resulting linear weights
 * back here through setWeights. Equality and hashing use the name alone, so two classes with the
 * same name match each other in lists and sets.
 */
using System;
using System.Collections.Generic;

namespace Silverbolt
{
    class GestureClass
    {
        public string name;
        private List<Gesture> trainingExamples = new List<Gesture>();
        private double wc0;
        /// <summary>
        /// Null until setWeights is first called; the classifier computes weights when it finds
        /// them null.
        /// </summary>
        private double[] weights;
        private double[,] covarianceMatrix;
        private double[] averageFeatures;

        public GestureClass(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }

        public override int GetHashCode()
        {
            return name.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj.GetType() == GetType() && this.name.Equals(((GestureClass)obj).name))
                return true;
            else
                return false;
        }

        public void setWeights(double wc0, double[] weights)
        {
            this.wc0 = wc0;
            this.weights = weights;
        }

        public double getWc0()
        {
            return wc0;
        }

        public double[] getWeights()
        {
            return weights;
        }

        public void addTrainingExample(Gesture newTrainingExample)
        {
            trainingExamples.Add(newTrainingExample);
            averageFeatures = calculateAverageFeatures();
            calculateCovarianceMatrix();
        }

        public void removeTrainingExample(Gesture trainingExample)
        {
            // Removing an example that is not in the list leaves it unchanged, but the statistics
            // are still recomputed.
            trainingExamples.Remove(trainingExample);
            averageFeatures = calculateAverageFeatures();
            calculateCovarianceMatrix();
        }

        public List<Gesture> getTrainingExamples()
        {
            return trainingExamples;
        }

        public double[,] getCovarianceMatrix()
        {
            if (covarianceMatrix == null)
                calculateCovarianceMatrix();

            return covarianceMatrix;
        }

        /// <summary>
        /// Sums the products of deviations from the mean over all examples without dividing by
        /// their count; two examples with feature 0 values 1 and 3 have mean 2 and give entry [0,0]
        /// = 1 + 1 = 2. Only cells with j &gt;= i are computed and each is mirrored, so the matrix
        /// is symmetric. With no examples every entry is 0.
        /// </summary>
        private void calculateCovarianceMatrix()
        {
            covarianceMatrix = new double[Gesture.NUMBER_OF_FEATURES, Gesture.NUMBER_OF_FEATURES];
            averageFeatures = calculateAverageFeatures();
            double covValue = 0;
            for (int i = 0; i < Gesture.NUMBER_OF_FEATURES; i++)
            {
                for (int j = i; j < Gesture.NUMBER_OF_FEATURES; j++)
                {
                    foreach (Gesture gesture in trainingExamples)
                    {
                        covValue = covValue + ((gesture.getFeatures()[i] - averageFeatures[i]) * (gesture.getFeatures()[j] - averageFeatures[j]));
                    }
                    covarianceMatrix[i, j] = covValue;
                    covarianceMatrix[j, i] = covValue;
                    covValue = 0.0;
                }
            }
        }

        public double[] getAverageFeatures()
        {
            if (averageFeatures == null)
                return calculateAverageFeatures();

            return averageFeatures;
        }

        private double[] calculateAverageFeatures()
        {
            double[] averageFeatures = new double[Gesture.NUMBER_OF_FEATURES];
            foreach (Gesture gesture in trainingExamples)
            {
                for (int i = 0; i < averageFeatures.Length; i++)
                    averageFeatures[i] += gesture.getFeatures()[i] / trainingExamples.Count;
            }
            return averageFeatures;
        }
    }
}
