/*
 * Passes a rejected input to handlers, which may set Cancelled; only this assembly can create it
 * or read Input.
 */
using Braletor.Galrovio.UI.Entities;
using System;

namespace Braletor.Galrovio.UI.Events
{
    public class InvalidInputEventArgs : EventArgs
    {
        internal InvalidInputEventArgs(GalrovioInput input)
        {
            Input = input;
        }

        public bool Cancelled { get; set; } = false;
        internal GalrovioInput Input { get; }
    }
}
