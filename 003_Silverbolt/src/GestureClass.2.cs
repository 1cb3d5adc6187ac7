using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Silverbolt
{
    /// <summary>
    /// Serializable so gesture classes, with their samples and trained weights, can be written out
    /// as a whole.
    /// </summary>
    [Serializable]
    public class GestureClass
    {
        private string name;                                        // The name of the gesture class
        private float wc0;                                          // Weight 0
        private float[] weights;                                    // Weights
        private float[,] covarianceMatrix;                          // Covariance Matrix
        private float[] averageFeatures;                            // The average features for all training examples of this class

        /// <summary>
        /// A keystroke string in the form used by SendKeys.
        /// </summary>
        private string action;

        /// <summary>
        /// The set of examples of the user performing the gesture multiple
        /// times. More training examples should result in better recognition!
        /// </summary>
        private List<Gesture> trainingExamples = new List<Gesture>();

        /// <summary>
        /// This is the default constructor for this class - it takes a name as
        /// an argument which will be used to identify this gesture type.
        /// </summary>
        /// <param name="name">A user-friendly name which will be how this gesture class is referred to by the system</param>
        public GestureClass(string name) 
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
            // A null or empty action sends nothing.
            if (action != null && !action.Equals(""))
            {
                // SendWait sends the keystrokes to the active window and waits for them to be
                // processed.
                SendKeys.SendWait(action);
            }
        }

        /// <summary>
        /// This overrides the default behaviour of ToString(), returning
        /// the name of this gesture type instead.
        /// </summary>
        /// <returns>The name of the gesture type</returns>
        public override String ToString()
        {
            return name;
        }

        /// <summary>
        /// Because this class overrides the Equals method, it is necessary to also
        /// override this method so that comparisons between objects will use the re-
        /// defined way of doing comparisons by default.
        /// </summary>
        /// <returns>The hash of the name</returns>
        public override int GetHashCode()
        {
            return name.GetHashCode();
        }

        /// <summary>
        /// This method gets the name for the gesture class.
        /// This should be the name of the movement this class represents
        /// </summary>
        /// <returns>Name of the gesture class</returns>
        public String getName()
        {
            return name;
        }

        /// <summary>
        /// This method overrides the standard 'Equals' by checking if instances of
        /// GestureClass are of the same class. If they are, it further checks if the
        /// names of these classes are the same, and if so it deems them to be equal.
        /// </summary>
        /// <param name="obj">The object being compared to this instance of GestureClass</param>
        /// <returns>Whether or not the object being compared is a GestureClass that corresponds with this one.</returns>
        public override bool Equals(object obj)
        {
            // Exact type match, so an instance of a subclass never equals a GestureClass.
            if (obj != null && obj.GetType() == this.GetType())
            {
                // Two classes are equal when their names match, whatever their samples or weights;
                // name must not be null here.
                if (this.name.Equals(((GestureClass)obj).name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This method sets the weights for a certain gesture.
        /// </summary>
        /// <param name="wc0">Weight 0</param>
        /// <param name="weights">Weights</param>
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

        /// <summary>
        /// This method will add a training example to the list of training examples
        /// for this gesture. This should result in a better classification.
        /// </summary>
        /// <param name="newTrainingExample">A new gesture which will be used to classify input of this gesture type.</param>
        public void addTrainingExample(Gesture newTrainingExample) 
        {
            // The mean and covariance are recalculated on every change, so they always match the
            // current samples.
            this.trainingExamples.Add(newTrainingExample);
            this.averageFeatures = calculateAverageFeatures();
            calculateCovarianceMatrix();
        }

        /// <summary>
        /// This method will delete the specified training example from the list of training examples.
        /// </summary>
        /// <param name="trainingExample">The gesture to remove from the training examples of this gesture type.</param>
        public void removeTrainingExample(Gesture trainingExample)
        {
            // If the example is not in the list nothing is removed, but the statistics are still
            // recalculated.
            this.trainingExamples.Remove(trainingExample);
            this.averageFeatures = calculateAverageFeatures();
            calculateCovarianceMatrix();
        }

        public List<Gesture> getTrainingExamples()
        {
            return this.trainingExamples;
        }        

       /// <summary>
       /// Will calculate the covariance matrix for every gesture to be used in the calculation for weights Wij.
       /// These weights are then used to populate W0 and W[].
       /// </summary>
        public float[,] getCovarianceMatrix()
        {
            if (covarianceMatrix == null)
            {
                calculateCovarianceMatrix();
            }
            return covarianceMatrix;
        }

        private void calculateCovarianceMatrix()
        {
            // The matrix is NUMBER_OF_FEATURES square and rebuilt from scratch each time.
            this.covarianceMatrix = new float[Gesture.NUMBER_OF_FEATURES, Gesture.NUMBER_OF_FEATURES];

            // The mean is recalculated first because each entry measures spread around it.
            this.averageFeatures = calculateAverageFeatures();
            float temp = 0;

            // Calculate the covariance on the ith feature
            for(int i = 0; i < Gesture.NUMBER_OF_FEATURES; i++)
            {
                // Calculate covariance of ith feature in relation to jth feature
                for (int j = i; j < Gesture.NUMBER_OF_FEATURES; j++)
                {
                    // Entries are sums over the examples and are not divided by their count; with
                    // two examples having feature i of 1 and 3, the mean is 2 and entry [i,i] is 1
                    // + 1 = 2.
                    foreach(Gesture currentGesture in trainingExamples)
                    {
                        temp += (currentGesture.getFeatures()[i] - averageFeatures[i]) * (currentGesture.getFeatures()[j] - averageFeatures[j]);
                    }
                    // Only j >= i is computed and copied across the diagonal, since the matrix is
                    // symmetric.
                    covarianceMatrix[i,j] = temp;
                    covarianceMatrix[j,i] = temp;
                    temp = 0;
                }
            }
        }

        public float[] getAverageFeatures()
        {
            if (averageFeatures == null)
            {
                // The result is not stored here; only addTrainingExample and removeTrainingExample
                // store it.
                return calculateAverageFeatures();
            }
            return averageFeatures;
        }

        private float[] calculateAverageFeatures()
        {
            float[] averageFeatures = new float[Gesture.NUMBER_OF_FEATURES];

            // Calculate the sum of of the individual normalised features
            for (int i = 0; i < averageFeatures.Length; i++)
            {
                foreach (Gesture currentGesture in trainingExamples)
                {
                    averageFeatures[i] += currentGesture.getFeatures()[i];
                }

                // With no training examples this divides by zero, and since these are floats every
                // average becomes NaN rather than throwing.
                averageFeatures[i] /= trainingExamples.Count;
            }
            return averageFeatures;
        }
    }
}
