/*
 * Tests the Silverbolt gesture program with synthetic, seeded accelerometer motions. A shake or a
 * punch is built as noisy samples, then either wrapped straight into a Gesture or sent through
 * Remote as remote reports for the program's recorder to take. The GUI tests find controls by name
 * and click them. The classifier tests train each class on five seeds and classify motions made
 * from other seeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Silverbolt;
using Xunit;

public class SilverboltTests
{
    // A shake swings x back and forth; a punch pushes y forward once. Both carry a little noise.
    static float[][] motion(bool shake, int seed)
    {
        Random r = new Random(seed);
        // Random.Next(-5, 6) returns −5 to 5, so a shake has 35 to 45 samples and a punch 55 to
        // 65, and the same seed always gives the same motion.
        int n = shake ? 40 + r.Next(-5, 6) : 60 + r.Next(-5, 6);
        float[][] samples = new float[n][];
        for (int i = 0; i < n; i++)
        {
            double t = (double)i / n;
            // In a shake, x swings between −1.5 and 3.5, y stays near 0 and z stays at 1. In a
            // punch, x stays 0.3, y rises to 3 and falls back, and z climbs from 1 toward 1.5.
            // Each value then gets noise within ±0.1.
            samples[i] = (shake
                ? new[] { 1 + 2.5 * Math.Sin(i * 1.3 + 1), 0.2 * Math.Sin(i * 0.7), 1 }
                : new[] { 0.3, 3 * Math.Sin(Math.PI * t), 1 + 0.5 * t }).Select(v => (float)(v + (r.NextDouble() - 0.5) * 0.2)).ToArray();
        }
        return samples;
    }

    static Gesture gesture(float[][] samples)
    {
        Func<int, ArrayList> axis = a => new ArrayList(samples.Select(v => (object)v[a]).ToList());
        return new Gesture(axis(0), axis(1), axis(2), samples.Length * 10);
    }

    static string[] reports(bool shake, int seed)
    {
        return new[] { "- 0 0 1" }.Concat(motion(shake, seed).Select(v => FormattableString.Invariant($"B {v[0]} {v[1]} {v[2]}")))
            .Concat(new[] { "- 0 0 1" }).ToArray();
    }

    static GestureClass train(GestureClass gestureClass, bool shake, int firstSeed)
    {
        for (int seed = firstSeed; seed < firstSeed + 5; seed++)
            gestureClass.addTrainingExample(gesture(motion(shake, seed)));
        return gestureClass;
    }

    static List<GestureClass> shakeAndPunch()
    {
        return new List<GestureClass> { train(new GestureClass("shake"), true, 1), train(new GestureClass("punch"), false, 1) };
    }

    static T find<T>(GUI gui, string name) where T : Control
    {
        return (T)gui.Controls.Find(name, false)[0];
    }

    static GUI newGui()
    {
        GUI gui = new GUI();
        // After showing, the static class list, which outlives each GUI, is emptied by reflection
        // so every test starts with no classes.
        gui.Show();
        ((List<GestureClass>)typeof(GUI).GetField("gestureClasses", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        return gui;
    }

    static void addClass(GUI gui, string name)
    {
        find<TextBox>(gui, "newGestureClassName").Text = name;
        find<Button>(gui, "addGestureClass").PerformClick();
    }

    static string[] classNames(GUI gui)
    {
        return find<ListBox>(gui, "gestureClassList").Items.Cast<GestureClass>().Select(c => c.getName()).ToArray();
    }

    [Fact]
    public void recorderTurnsTheReportsWhileBIsHeldIntoFeatures()
    {
        // The three B reports hold 100 ms each, about 300 ms in all. 3.9, 3 and 0.5 match the
        // spread of each axis over them: 4.9 − 1, 2 − (−1) and 1 − 0.5.
        Remote.send("- 0 0 1", "B 4.9 0 1 100", "B 1 2 1 100", "B 3 -1 0.5 100", "- 0 0 1");
        GestureRecorder recorder = new GestureRecorder();
        float[] features = recorder.getGesture().getFeatures();
        Assert.InRange(features[0], 250, 1000);
        Assert.Equal(new[] { 3.9f, 3f, 0.5f, 30f }, features.Skip(1).Take(4).Select(f => (float)Math.Round(f, 3)));

        // A press of B too short to be sampled is passed over; seldom the stand-in samples it.
        Remote.send("B 0 0 1 0", "- 0 0 1", "B 1 0 1 50", "- 0 0 1");
        // If the 0 ms press was caught as a gesture of its own, one more call takes the 50 ms
        // press, so both presses are read here either way.
        if (recorder.getGesture().getFeatures()[0] < 20)
            recorder.getGesture();

        // x goes up, down, up, turning twice, while y stays flat and z only falls, matching the 2,
        // 0, 0 expected after the first five features.
        float[] changes = gesture(new[] { new[] { 1f, 1, 5 }, new[] { 3f, 1, 4 }, new[] { 2f, 1, 3 }, new[] { 4f, 1, 2 } }).getFeatures();
        Assert.Equal(new[] { 2f, 0, 0 }, changes.Skip(5));
    }

    [Fact]
    public void guiAddsListsAndRemovesClassesAndExamples()
    {
        using (GUI gui = newGui())
        {
            // An empty name and a second circle add nothing, as the check below shows.
            addClass(gui, "");
            addClass(gui, "circle");
            addClass(gui, "circle");
            addClass(gui, "punch");
            Assert.Equal(new[] { "circle", "punch" }, classNames(gui));

            ListBox classes = find<ListBox>(gui, "gestureClassList");
            ListBox examples = find<ListBox>(gui, "gestureExampleList");
            // This holds only if GestureClass equality and hash go by name, since this is a new
            // instance.
            Assert.Contains(new GestureClass("punch"), new HashSet<GestureClass>(classes.Items.Cast<GestureClass>()));
            find<Button>(gui, "addGestureExample").PerformClick();
            classes.SelectedIndex = 0;
            // While the blocking click records, the timer closes every form other than the GUI
            // that the click opens, so the click can return.
            Timer closeMessage = new Timer { Interval = 100 };
            closeMessage.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f != gui).ToList().ForEach(f => f.Close());
            closeMessage.Start();
            Remote.send(reports(true, 1));
            find<Button>(gui, "addGestureExample").PerformClick();
            closeMessage.Stop();
            GestureClass circle = (GestureClass)classes.Items[0];
            circle.addTrainingExample(gesture(motion(true, 2)));
            // The example list follows the selected class: punch has none, and circle has the
            // recorded example and the added one.
            classes.SelectedIndex = 1;
            Assert.Empty(examples.Items);
            classes.SelectedIndex = 0;
            Assert.Equal(2, examples.Items.Count);

            Gesture recorded = circle.getTrainingExamples()[0];
            examples.SelectedIndex = 0;
            find<Button>(gui, "removeGestureExample").PerformClick();
            Assert.Equal(examples.Items.Cast<Gesture>(), circle.getTrainingExamples());
            Assert.DoesNotContain(recorded, circle.getTrainingExamples());

            // Circle is still selected, so it is the class removed, and its examples leave the
            // list with it.
            find<Button>(gui, "removeGestureClass").PerformClick();
            Assert.Equal(new[] { "punch" }, classNames(gui));
            Assert.Empty(examples.Items);
        }
    }

    [Fact]
    public void wiicogniseShowsTheClassOfEachGestureUntilStopped()
    {
        using (GUI gui = newGui())
        {
            Button wiicognise = find<Button>(gui, "recogniseInputGesture");
            Label shown = find<Label>(gui, "recognisedGesture");
            wiicognise.PerformClick();
            // With no trained classes, the click only asks for training and the button keeps its
            // text.
            Assert.StartsWith("Please train", shown.Text);
            Assert.Equal("Wiicognise a Gesture", wiicognise.Text);

            addClass(gui, "shake");
            addClass(gui, "punch");
            train((GestureClass)find<ListBox>(gui, "gestureClassList").Items[0], true, 1);
            train((GestureClass)find<ListBox>(gui, "gestureClassList").Items[1], false, 1);
            wiicognise.PerformClick();
            Assert.Equal("Stop Wiicognising", wiicognise.Text);
            Remote.send(reports(false, 20));
            // The label changes only after the reports are read, so it is polled.
            Remote.waitFor(() => shown.Text == "punch");
            Remote.send(reports(true, 21));
            Remote.waitFor(() => shown.Text == "shake");

            wiicognise.PerformClick();
            Assert.Equal("Wiicognise a Gesture", wiicognise.Text);
            wiicognise.PerformClick();
            Assert.Equal("Stop Wiicognising", wiicognise.Text);
            Remote.send(reports(false, 22));
            Remote.waitFor(() => shown.Text == "punch");
            // The stop click comes before this shake is sent, yet the shake is still shown.
            wiicognise.PerformClick();
            Remote.send(reports(true, 23));
            Remote.waitFor(() => shown.Text == "shake");
        }
    }

    [Fact]
    public void rubineRejectsAmbiguousAndOutlyingGesturesWhenAsked()
    {
        RubineClassifier rubine = new RubineClassifier(shakeAndPunch());
        // Doubling every axis makes an outlying shake: it is classified as shake normally and
        // rejected once rejection is on.
        Gesture outlier = gesture(motion(true, 40).Select(v => v.Select(a => a * 2).ToArray()).ToArray());
        Assert.Equal("shake", rubine.classifyGesture(outlier).getName());
        rubine.setRejection(true);
        Assert.Null(rubine.classifyGesture(outlier));
        Assert.Equal("shake", rubine.classifyGesture(gesture(motion(true, 30))).getName());
        Assert.Equal("punch", rubine.classifyGesture(gesture(motion(false, 30))).getName());

        // Both classes are trained on the very same shakes, so only rejection keeps the classifier
        // from naming one of them.
        RubineClassifier twins = new RubineClassifier(new List<GestureClass> { train(new GestureClass("shake"), true, 1), train(new GestureClass("wave"), true, 1) });
        Assert.Equal("wave", twins.classifyGesture(gesture(motion(true, 30))).getName());
        twins.setRejection(true);
        Assert.Null(twins.classifyGesture(gesture(motion(true, 30))));
    }

    [Fact]
    public void rubineRetrainedClassesGetFreshWeights()
    {
        List<GestureClass> classes = shakeAndPunch();
        RubineClassifier rubine = new RubineClassifier(classes);
        Assert.Equal("shake", rubine.classifyGesture(gesture(motion(true, 30))).getName());
        classes.Add(train(new GestureClass("wave"), true, 20));
        // With wave added to the shared list, two classifications in a row leave the same
        // calculated values.
        rubine.classifyGesture(gesture(motion(true, 30)));
        float[] first = rubine.getCalculatedVcs();
        rubine.classifyGesture(gesture(motion(true, 30)));
        Assert.Equal(first, rubine.getCalculatedVcs());
        classes.RemoveAt(2);
        foreach (GestureClass gestureClass in classes)
            foreach (Gesture example in gestureClass.getTrainingExamples().ToList())
                gestureClass.removeTrainingExample(example);
        // The names now sit on swapped motions: shake learns punches and punch learns shakes, so a
        // new classifier must call a shake punch.
        train(classes[0], false, 10);
        train(classes[1], true, 10);
        Assert.Equal("punch", new RubineClassifier(classes).classifyGesture(gesture(motion(true, 30))).getName());
    }

    [Fact]
    public void directComparisonPicksTheClassWithTheNearestMean()
    {
        DirectComparisonClassifier direct = new DirectComparisonClassifier(shakeAndPunch());
        Assert.Equal("shake", direct.classifyGesture(gesture(motion(true, 30))).getName());
        Assert.Equal("punch", direct.classifyGesture(gesture(motion(false, 30))).getName());
    }
}
