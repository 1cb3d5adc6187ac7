namespace Wii_splash
{
    // Handed to BeginInvoke by Wiimote_Control, so the form's methods run on its own thread.
    delegate void setRandomColor();
    delegate void crossLeft();
    delegate void crossRight();
    delegate void crossUp();
    delegate void crossDown();
    delegate void showColorbar();
    delegate void disposeColorbar();
    delegate void moveCross(int x, int y);
}
