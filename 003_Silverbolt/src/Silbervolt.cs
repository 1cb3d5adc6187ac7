using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
namespace Silverbolt
{
    class Silbervolt
    {
        private GUI gui;
        private Thread recogniseLoopThread;
        private volatile GestureClassifier gestureClassifier;
        /// <summary>
        /// Static, so every Silbervolt instance shares one list, and setGestureClasses replaces the
        /// reference without copying.
        /// </summary>
        private static List<GestureClass> gestureClasses = new List<GestureClass>();
        private static GestureRecorder gestureRecorder = new GestureRecorder();
        private volatile Boolean recognitionMode = false;
        public Silbervolt(GUI gui)
        {
            this.gui = gui;
            recogniseLoopThread = new Thread(new ThreadStart(recogniseLoop));
        }
        public void setGestureClasses(List<GestureClass> inGestureClass)
        {
            gestureClasses = inGestureClass;
        }
        public List<GestureClass> getGestureClasses(){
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
        //Calls the Gesture recogniser to enter a new gesture for recognition
        public void recognise(GestureClassifier gestureClassifier)
        {
            //If in recognition mode, then stop recognition
            if (!recognitionMode)
            {
                recognitionMode = true;
                this.gestureClassifier = gestureClassifier;
                // RubineClassifier derives its inverse covariance from the classes at this point,
                // so examples trained while recognising are not used until recognition restarts.
                gestureClassifier.setGestureClasses(gestureClasses);
                // A Thread can only be started once, so the loop leaves a fresh thread behind when
                // it exits. A loop stopped while still waiting for a gesture sees the flag set again
                // and carries on.
                if (!recogniseLoopThread.IsAlive)
                    recogniseLoopThread.Start();
            }
            else
            {
                // The loop sees this only after the current getGesture call returns, so stopping
                // takes effect when the B button is next released.
                recognitionMode = false;
           }
            gui.setRecognitionMode(recognitionMode);
        }
        /*Continouously keeps running while in recognition mode. A thread is used so that the 
         system can run in a loop while being able to stop when the user desires.*/
        private void recogniseLoop()
        {
            while (recognitionMode)
            {
                Gesture gesture = gestureRecorder.getGesture();
                GestureClass gestureClass = gestureClassifier.classifyGesture(gesture);
                // Keystrokes go to whichever window has focus.
                gestureClass.performAction();
                gui.updateClassifiedGesture(gestureClass.getName());
            }
            //Ensures thread can start again.
            recogniseLoopThread = new Thread(new ThreadStart(recogniseLoop));
        }
        /*Will add gesture example to selected Gesture Class in the interface. Currently, not all checks
         are in place safeguard this method. For example there is no check to ensure that the Gesture Class
         exists within the gestureClasses list.*/
        public void addGestureExample(int gestureClassIndex)
        {
            getGestureClassAtIndex(gestureClassIndex).addTrainingExample(gestureRecorder.getGesture());
        }

    }

}
