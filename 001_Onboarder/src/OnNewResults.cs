/*
 * Defines a delegate type with the standard sender-and-EventArgs event handler signature.
 */
using System;

namespace Onboarder
{
    public delegate void OnNewResults(object sender, EventArgs e);
}
