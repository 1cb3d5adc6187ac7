/*
 * Represents one named gesture class: its training gestures, the per-feature averages and scatter
 * matrix derived from them, the weights a classifier stores on it, and a key string to send when
 * the class is recognised. Adding or removing a training example recomputes the averages and the
 * matrix at once, which keeps both in step with the example list. Editing the list returned by
 * getTrainingExamples skips that recomputation. Equals and GetHashCode depend only on the name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Silverbolt
{
    [Serializable()]
    public class GestureClass
    {
        private String name;
        /// <summary>
        /// wc0 and weights are only stored here, and they stay 0 and null until setWeights is
        /// called.
        /// </summary>
        private float wc0;
        private float[] weights;
        private List<Gesture> trainingExamples= new List<Gesture>();
        private float[,] covarianceMatrix;
        private float[] averageFeatures;
        private String action;

        public GestureClass(String name)
        {
            this.name = name;
        }
        
        public void setAction(String action)
        {
            this.action = action;
        }

        public String getAction()
        {
            return action;
        }

        public void performAction()
        {
            if (action != null && !action.Equals(""))
            {
                // The action string goes to SendKeys, so it is written in SendKeys key syntax and
                // typed into whichever window has focus. SendWait does not return until the keys
                // have been processed.
                SendKeys.SendWait(action);

            }
        }

        public override String ToString(){
            return name;
        }

        public override int GetHashCode()
        {
           return name.GetHashCode();
        }

        public String getName()
        {
            return name;
        }
        
        public override Boolean Equals(object obj)
        {
            // Two classes with the same name are equal even if their examples differ, which
            // matches GetHashCode.
            if (obj.GetType() != this.GetType() || !name.Equals((((GestureClass)obj).name)))
                return false;
            else
                return true;
        }

        public void setWeights(float wc0, float[] weights)
        {
            this.wc0 = wc0;
            this.weights = weights;
        }

        public float getWc0()
        {
            return wc0;
        }

        public float[] getWeights()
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
            trainingExamples.Remove(trainingExample);
            averageFeatures = calculateAverageFeatures();
            calculateCovarianceMatrix();
        }

        public List<Gesture> getTrainingExamples()
        {
            return trainingExamples;
        }

        public float[,] getCovarianceMatrix()
        {
            // The matrix is null until the first add or remove. Computing it with no examples
            // gives an all-zero matrix.
            if (covarianceMatrix == null)
            {
                calculateCovarianceMatrix();
            }
            return covarianceMatrix;
        }
        /* Calculates the covariance matrix for this gesture class. The covariance is used as part of the 
         Rubine algorithm for gesture recognition.*/
        private void calculateCovarianceMatrix()
        {
            covarianceMatrix = new float[Gesture.NUMBER_OF_FEATURES, Gesture.NUMBER_OF_FEATURES];

            averageFeatures = calculateAverageFeatures();

            float cumSum = 0;
            // Each entry is a sum of products of deviations from the mean, not divided by the
            // example count; RubineClassifier divides the pooled sum later. Only the upper
            // triangle is computed, then mirrored. For example, values 100 and 300 for one feature
            // (mean 200) give 100² + 100² = 20000 on its diagonal.
            for (int feature1 = 0; feature1 < Gesture.NUMBER_OF_FEATURES; feature1++)
            {
                for (int feature2 = feature1; feature2 < Gesture.NUMBER_OF_FEATURES; feature2++)
                {
                    foreach (Gesture trainingExample in trainingExamples)
                    {
                        cumSum += (trainingExample.getFeatures()[feature1] - averageFeatures[feature1])
                            * (trainingExample.getFeatures()[feature2] - averageFeatures[feature2]);
                    }
                    covarianceMatrix[feature1, feature2] = cumSum;
                    covarianceMatrix[feature2, feature1] = cumSum; //covariance matrices are symmetric
                    cumSum = 0;
                }
            }
        }
        /* Returns the average feature values for all training exampes belonging to this gesture class.
         This is used as part of the Rubine algorithm for gesture recognition.*/
        public float[] getAverageFeatures()
        {
            // When no example has been added yet, the averages are computed on each call but not
            // cached.
            if (averageFeatures == null)
            {
                return calculateAverageFeatures();
            }
            else
                return averageFeatures;
        }
        /* Returns the average feature values for all training exampes belonging to this gesture class.
         This is used as part of the Rubine algorithm for gesture recognition.*/
        private float[] calculateAverageFeatures()
        {
            float[] averageFeatures1 = new float[Gesture.NUMBER_OF_FEATURES];

            for (int featureIndex = 0; featureIndex < averageFeatures1.Length; featureIndex++)
            {
                foreach (Gesture trainingExample in trainingExamples)
                {
                    averageFeatures1[featureIndex] += trainingExample.getFeatures()[featureIndex];
                }
                // With no examples each sum is 0 and 0/0 gives NaN, so every average becomes NaN,
                // for example after the last example is removed.
                averageFeatures1[featureIndex] /= trainingExamples.Count;
            }
            return averageFeatures1;
        }
    }
}
