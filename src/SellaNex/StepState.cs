/*
 * Defines the display states a step can take in a step list.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SellaNex;

public enum StepState { Pending, Current, Done, Error }
