/*
 * Order book view layout: a single view or a dual view.
 */
using System;

namespace Sandwich.PortfolioManager.Forms
{
    public enum OBView
    {
        Single, Dual
    }
}
