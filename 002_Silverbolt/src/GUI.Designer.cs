namespace Silverbolt
{
    partial class GUI
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.gestureClassList = new System.Windows.Forms.ListBox();
            this.gestureExampleList = new System.Windows.Forms.ListBox();
            this.removeGestureClass = new System.Windows.Forms.Button();
            this.removeGestureExample = new System.Windows.Forms.Button();
            this.addGestureClass = new System.Windows.Forms.Button();
            this.addGestureExample = new System.Windows.Forms.Button();
            this.recognisedGesture = new System.Windows.Forms.Label();
            this.recogniseInputGesture = new System.Windows.Forms.Button();
            this.newGestureClassName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // gestureClassList
            // 
            this.gestureClassList.FormattingEnabled = true;
            this.gestureClassList.Location = new System.Drawing.Point(13, 13);
            this.gestureClassList.Name = "gestureClassList";
            this.gestureClassList.Size = new System.Drawing.Size(211, 95);
            this.gestureClassList.TabIndex = 0;
            this.gestureClassList.SelectedIndexChanged += new System.EventHandler(this.gestureClassList_SelectedIndexChanged);
            this.gestureClassList.DataSourceChanged += new System.EventHandler(this.gestureClassList_DataSourceChanged);
            // 
            // gestureExampleList
            // 
            this.gestureExampleList.FormattingEnabled = true;
            this.gestureExampleList.Location = new System.Drawing.Point(230, 12);
            this.gestureExampleList.Name = "gestureExampleList";
            this.gestureExampleList.Size = new System.Drawing.Size(230, 95);
            this.gestureExampleList.TabIndex = 1;
            // 
            // removeGestureClass
            // 
            this.removeGestureClass.Location = new System.Drawing.Point(149, 143);
            this.removeGestureClass.Name = "removeGestureClass";
            this.removeGestureClass.Size = new System.Drawing.Size(75, 23);
            this.removeGestureClass.TabIndex = 2;
            this.removeGestureClass.Text = "Remove";
            this.removeGestureClass.UseVisualStyleBackColor = true;
            this.removeGestureClass.Click += new System.EventHandler(this.removeGestureClass_Click);
            // 
            // removeGestureExample
            // 
            this.removeGestureExample.Location = new System.Drawing.Point(385, 143);
            this.removeGestureExample.Name = "removeGestureExample";
            this.removeGestureExample.Size = new System.Drawing.Size(75, 23);
            this.removeGestureExample.TabIndex = 3;
            this.removeGestureExample.Text = "Remove";
            this.removeGestureExample.UseVisualStyleBackColor = true;
            this.removeGestureExample.Click += new System.EventHandler(this.removeGestureExample_Click);
            // 
            // addGestureClass
            // 
            this.addGestureClass.Location = new System.Drawing.Point(149, 115);
            this.addGestureClass.Name = "addGestureClass";
            this.addGestureClass.Size = new System.Drawing.Size(75, 23);
            this.addGestureClass.TabIndex = 4;
            this.addGestureClass.Text = "Add";
            this.addGestureClass.UseVisualStyleBackColor = true;
            this.addGestureClass.Click += new System.EventHandler(this.addGestureClass_Click);
            // 
            // addGestureExample
            // 
            this.addGestureExample.Location = new System.Drawing.Point(385, 113);
            this.addGestureExample.Name = "addGestureExample";
            this.addGestureExample.Size = new System.Drawing.Size(75, 23);
            this.addGestureExample.TabIndex = 5;
            this.addGestureExample.Text = "Add";
            this.addGestureExample.UseVisualStyleBackColor = true;
            this.addGestureExample.Click += new System.EventHandler(this.addGestureExample_Click);
            // 
            // recognisedGesture
            // 
            this.recognisedGesture.AutoSize = true;
            this.recognisedGesture.Location = new System.Drawing.Point(10, 251);
            this.recognisedGesture.Name = "recognisedGesture";
            this.recognisedGesture.Size = new System.Drawing.Size(44, 13);
            this.recognisedGesture.TabIndex = 6;
            this.recognisedGesture.Text = "Gesture";
            // 
            // recogniseInputGesture
            // 
            this.recogniseInputGesture.Location = new System.Drawing.Point(12, 213);
            this.recogniseInputGesture.Name = "recogniseInputGesture";
            this.recogniseInputGesture.Size = new System.Drawing.Size(146, 32);
            this.recogniseInputGesture.TabIndex = 7;
            this.recogniseInputGesture.Text = "Wiicognise a Gesture";
            this.recogniseInputGesture.UseVisualStyleBackColor = true;
            this.recogniseInputGesture.Click += new System.EventHandler(this.recogniseInputGesture_Click);
            // 
            // newGestureClassName
            // 
            this.newGestureClassName.Location = new System.Drawing.Point(13, 117);
            this.newGestureClassName.Name = "newGestureClassName";
            this.newGestureClassName.Size = new System.Drawing.Size(130, 20);
            this.newGestureClassName.TabIndex = 8;
            this.newGestureClassName.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // GUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(472, 394);
            this.Controls.Add(this.newGestureClassName);
            this.Controls.Add(this.recogniseInputGesture);
            this.Controls.Add(this.recognisedGesture);
            this.Controls.Add(this.addGestureExample);
            this.Controls.Add(this.addGestureClass);
            this.Controls.Add(this.removeGestureExample);
            this.Controls.Add(this.removeGestureClass);
            this.Controls.Add(this.gestureExampleList);
            this.Controls.Add(this.gestureClassList);
            this.Name = "GUI";
            this.Text = "Silverbolt";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.ListBox gestureClassList;
        private System.Windows.Forms.ListBox gestureExampleList;
        private System.Windows.Forms.Button removeGestureClass;
        private System.Windows.Forms.Button removeGestureExample;
        private System.Windows.Forms.Button addGestureClass;
        private System.Windows.Forms.Button addGestureExample;
        private System.Windows.Forms.Label recognisedGesture;
        private System.Windows.Forms.Button recogniseInputGesture;
        private System.Windows.Forms.TextBox newGestureClassName;
    }
}
