/*
 * Keeps a list of gesture classes and a gesture recorder, both static and so shared by every
 * instance, and connects them to classification and training. recognize repeatedly records a
 * gesture, classifies it with a freshly built RubineClassifier and runs the winning class's
 * action. addGestureExample records a gesture into the class at a given index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Silverbolt
{
    class Silbervolt
    {
        /// <summary>
        /// setGestureClasses replaces this shared list for all instances, using the passed list
        /// object directly.
        /// </summary>
        private static List<GestureClass> gestureClasses = new List<GestureClass>();
        private static GestureRecorder gestureRecorder = new GestureRecorder();

        bool recognitionMode = true;

        public Silbervolt ()
        {
            //constructor
        }

        public void setGestureClasses(List<GestureClass> inGestureClass)
        {
            gestureClasses = inGestureClass;
        }

        public List<GestureClass> getGestureClasses()
        {
            return gestureClasses;
        }

        public GestureClass getGestureClassAtIndex(int index)
        {
            return gestureClasses[index];
        }

        public void addGestureClass(GestureClass newGestureClass)
        {
            gestureClasses.Add(newGestureClass);
        }

        public void removeGestureClass(GestureClass removeGestureClass)
        {
            gestureClasses.Remove(removeGestureClass);
        }

        public bool containsGestureClass(GestureClass compareGestureClass)
        {
            return gestureClasses.Contains(compareGestureClass);
        }

        public void recognize()
        {
            while (recognitionMode)
            {
                // Building a new classifier on each pass recomputes the pooled covariance inverse
                // from the current list every time.
                RubineClassifier rubineClassifier =
                    new RubineClassifier(gestureClasses);
                Gesture inputGesture = gestureRecorder.getGesture();
                GestureClass classText = rubineClassifier.classifyGesture(inputGesture);
                classText.performAction();
            }
        }

        public void addGestureExample(int gestureClassIndex)
        {
            // An index outside the list throws ArgumentOutOfRangeException before any gesture is
            // recorded.
            GestureClass gestureClass = getGestureClassAtIndex(gestureClassIndex);
            gestureClass.addTrainingExample(gestureRecorder.getGesture());
        }
    }
}
