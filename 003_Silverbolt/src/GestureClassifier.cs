/*
 * Common contract: load the gesture classes, then classify gestures against them.
 */
using System;
using System.Collections.Generic;

namespace Silverbolt
{
    interface GestureClassifier
    {
        void setGestureClasses(List<GestureClass> gestureClasses);
        String getName();
        GestureClass classifyGesture(Gesture inputGesture);
    }
}
