/*
 * Windows Forms front end for training and running the gesture recogniser: one list shows gesture
 * classes, the other the training examples of the selected class, with buttons to add or remove
 * either. Handlers index the static gestureClasses list by the class list box's SelectedIndex, so
 * that box is always rebuilt from the list in the same order after a change. Adding an example
 * blocks the UI thread while the recorder waits for the B button, and recognition is handed to
 * Silbervolt with a newly built classifier.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Silverbolt
{
    public partial class GUI : Form
    {
        /// <summary>
        /// Static, so all GUI instances share it; the same list object goes to Silbervolt and to
        /// each classifier.
        /// </summary>
        static List<GestureClass> gestureClasses = new List<GestureClass>();
        static GestureRecorder gestureRecorder = new GestureRecorder();
        static GestureClassifier gestureClassifier = null;
        private Silbervolt silbervolt;

        public GUI()
        {
            InitializeComponent();
            silbervolt = new Silbervolt(this);
            silbervolt.setGestureClasses(gestureClasses);
        }

        private void gestureClassList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Cleared first so that with no selection the example list ends up empty.
            gestureExampleList.Items.Clear();
            if (gestureClassList.SelectedIndex >= 0)
                gestureExampleList.Items.AddRange(gestureClasses[gestureClassList.SelectedIndex].getTrainingExamples().ToArray());
        }

        private void removeGestureClass_Click(object sender, EventArgs e)
        {
            if (gestureClassList.SelectedItem != null)
            {
                // After removal the box is rebuilt from gestureClasses and the example list is
                // emptied, since clearing the box drops the selection.
                silbervolt.removeGestureClass((GestureClass)gestureClassList.SelectedItem);
                gestureClassList.Items.Clear();
                gestureClassList.Items.AddRange(gestureClasses.ToArray());
                gestureExampleList.Items.Clear();
            }
        }

        private void removeGestureExample_Click(object sender, EventArgs e)
        {
            if (gestureClassList.SelectedIndex >= 0 && gestureExampleList.SelectedItem != null)
            {
                gestureClasses[gestureClassList.SelectedIndex].removeTrainingExample((Gesture)gestureExampleList.SelectedItem);
                gestureClassList_SelectedIndexChanged(sender, e);
            }
        }

        private void addGestureClass_Click(object sender, EventArgs e)
        {
            // Classes compare by name, so a second "Circle" is rejected while one exists; the
            // match is case-sensitive and only an empty name is refused.
            GestureClass newGestureClass = new GestureClass(newGestureClassName.Text);
            if (!newGestureClassName.Text.Equals("") && !gestureClasses.Contains(newGestureClass))
            {
                gestureClasses.Add(newGestureClass);
                gestureClassList.Items.Clear();
                gestureClassList.Items.AddRange(gestureClasses.ToArray());
                gestureClassList.Refresh();
            }
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {

        }

        private void gestureClassList_DataSourceChanged(object sender, EventArgs e)
        {
           
        }

        private void addGestureExample_Click(object sender, EventArgs e)
        {
            // With no class selected there is nothing to add an example to.
            if (gestureClassList.SelectedIndex < 0)
                return;
            gestureExampleList.Items.Clear();
            // Blocks until a full gesture has been recorded.
            gestureClasses[gestureClassList.SelectedIndex].addTrainingExample(gestureRecorder.getGesture());
            gestureExampleList.Items.AddRange(gestureClasses[gestureClassList.SelectedIndex].getTrainingExamples().ToArray());
            MessageBox.Show(gestureClasses[gestureClassList.SelectedIndex].getName() + " now has " + gestureClasses[gestureClassList.SelectedIndex].getTrainingExamples().Count + " training examples.");
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {

        }

        private void gestureExampleList_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void recogniseInputGesture_Click(object sender, EventArgs e)
        {
            if (gestureClasses.Count > 0)
            {
                // A new classifier is built over the shared list on every click.
                gestureClassifier = new RubineClassifier(gestureClasses);
                silbervolt.recognise(gestureClassifier);
            }
            else
                recognisedGesture.Text = "Please train the gesture recogniser before attempting to recognise a gesture.";

          
        }

        public void setRecognitionMode(bool recognising)
        {
            recogniseInputGesture.Text = recognising ? "Stop Wiicognising" : "Wiicognise a Gesture";
        }

        // Called from Silbervolt's recognition thread.
        public void updateClassifiedGesture(string gestureName)
        {
            // BeginInvoke queues the update on the UI thread and returns at once, since controls
            // may only be touched from the thread that created them; a null name shows
            // "Unclassifiable".
            BeginInvoke((MethodInvoker)delegate
            {
                if (gestureName != null)
                {
                    recognisedGesture.Text = gestureName;
                }
                else
                {
                    recognisedGesture.Text = "Unclassifiable";
                }
            });
        }

       

    }
}
