using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Sandwich.CustomControls
{
    class swSparkLinedgv
    {
        private static Color defaultColor = Color.White;

        // Metodo che accetta parametri opzionali per la linea di soglia
        public static void PaintSparkLine(DataGridViewCellPaintingEventArgs e, List<decimal> values, decimal? maxValue, List<int> indices = null, int chartPadding = 5, int rightPadding = 5, Color? lineColor = null, decimal? thresholdValue = null, Color? thresholdColor = null)
        {
            // A null or empty list becomes two zeros, and a single value is doubled, so there are
            // always at least two points to draw a line through.
            if (values == null || values.Count == 0)
                values = new List<decimal> { 0, 0 };
            else if (values.Count == 1)
                values = new List<decimal> { values[0], values[0] };

            // Se maxValue non è specificato, usa il massimo dei valori
            if (!maxValue.HasValue)
                maxValue = values.Max();

            // Disegna prima lo sfondo della cella
            e.PaintBackground(e.ClipBounds, true);

            if (lineColor == null)
                lineColor = Color.White;

            // Se non vengono specificati indici, usa quelli standard 0,1,2...
            if (indices == null)
            {
                // The default indices are 0..n-1, which spreads the points evenly across the full
                // width.
                indices = new List<int>();
                for (int i = 0; i < values.Count; i++)
                {
                    indices.Add(i);
                }
            }

            // Example: a 100x30 cell with padding 5 and right padding 5 gives an area 85 wide and
            // 20 high.
            var drawingRect = e.CellBounds;
            drawingRect.Inflate(-chartPadding, -chartPadding);
            drawingRect.Width -= rightPadding;

            // The first and last index set the horizontal span, and x is computed from each
            // point's index.
            int minIndex = indices[0];
            int maxIndex = indices.Last();
            if (maxIndex == minIndex)
                maxIndex++;

            var indexRange = maxIndex - minIndex;

            // Calcola il valore minimo
            decimal minValue;

            // The minimum always comes from the data, while maxValue may come from the caller.
            // Values above a given maxValue land above the drawing area.
            minValue = values.Min();

            // Il range di valori effettivo deve considerare maxValue come riferimento
            var valueRange = maxValue - minValue;

            // Calcola la posizione Y della linea di soglia, se specificata
            float? thresholdYPosition = null;
            // The threshold position is only computed when the values have a range. Otherwise the
            // whole line is drawn in one colour.
            if (valueRange != 0 && thresholdValue.HasValue)
            {
                // Calcola la posizione Y del valore di soglia
                thresholdYPosition = (float)(drawingRect.Y + (drawingRect.Height * (maxValue - thresholdValue.Value) / valueRange));
            }


            var points = new List<PointF>();

            for (int i = 0; i < values.Count; i++)
            {
                int pointIndex = i < indices.Count ? indices[i] : maxIndex;
                float x = drawingRect.X + drawingRect.Width * (pointIndex - minIndex) / indexRange;
                float y;

                // maxValue maps to the top and minValue to the bottom. Example: min 10, max 50,
                // height 40 gives value 20 at Y + 40*30/40 = Y + 30.
                if (valueRange != 0)
                {
                    // Calcola y in relazione a maxValue
                    y = (float)(drawingRect.Y + drawingRect.Height * (maxValue - values[i]) / valueRange);
                }
                else if ((minValue == 0) && maxValue == 0) // Tutti i valori sono zero
                {
                    y = drawingRect.Y + drawingRect.Height; // Linea in fondo al grafico
                }
                else // Tutti i valori sono uguali ma diversi da zero
                {
                    y = drawingRect.Y + drawingRect.Height * 0.5f; // Linea nel mezzo del grafico
                }

                points.Add(new PointF(x, y));
            }

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            if (thresholdYPosition != null && points.Count > 1)
            {
                // Segments flagged AboveThreshold use lineColor, and the others use
                // thresholdColor, falling back to red. DrawLines needs at least two points, so
                // shorter segments are skipped.
                foreach (ListOfPoints splittedPoints in SplitListAccordingToThreshold(points, (float)thresholdYPosition))
                {
                    if (splittedPoints.points.Count > 1)
                        e.Graphics.DrawLines(new Pen(splittedPoints.AboveThreshold ? lineColor.Value : thresholdColor ?? Color.Red, 1), splittedPoints.points.ToArray());
                }
            }
            else if (points.Count > 1)
            {
                e.Graphics.DrawLines(new Pen(lineColor.Value, 1), points.ToArray());
            }

            // Disegna il riempimento
            var lastPoint = points.Last();
            // These two points run the outline down to the bottom edge and back to the left so the
            // area under the line can be filled. FillClosedCurve fills a cardinal spline through
            // all the points.
            points.Add(new PointF(lastPoint.X, drawingRect.Bottom));
            points.Add(new PointF(drawingRect.Left, drawingRect.Bottom));


            // An alpha of 30 out of 255 keeps the fill faint under the line.
            var fillBrush = new SolidBrush(Color.FromArgb(30, lineColor.Value));

            e.Graphics.FillClosedCurve(fillBrush, points.ToArray(), System.Drawing.Drawing2D.FillMode.Alternate);

            // The Graphics object belongs to the grid's paint cycle, so smoothing is restored for
            // later cells.
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
        }

        // Mantieni il metodo esistente invariato
        public static void PaintSparkLine(DataGridViewCellPaintingEventArgs e, List<decimal> values, List<int> indices = null, int chartPadding = 5, int rightPadding = 5, Color? lineColor = null)
        {
            // The top of the chart is the data maximum. A null or empty list passes null, and the
            // main method then falls back to its placeholder values.
            decimal? maxValue = values != null && values.Count > 0 ? values.Max() : (decimal?)null;
            PaintSparkLine(e, values, maxValue, indices, chartPadding, rightPadding, lineColor);
        }

        // Metodo di comodo per la linea di soglia
        public static void PaintSparkLineWithThreshold(DataGridViewCellPaintingEventArgs e, List<decimal> values, decimal? thresholdValue, Color thresholdColor, List<int> indices = null, int chartPadding = 5, int rightPadding = 5, Color? lineColor = null)
        {
            decimal? maxValue = values != null && values.Count > 0 ? values.Max() : (decimal?)null;
            PaintSparkLine(e, values, maxValue, indices, chartPadding, rightPadding, lineColor, thresholdValue, thresholdColor);
        }

        class ListOfPoints
        {
            public List<PointF> points;
            public bool AboveThreshold;

            public ListOfPoints(List<PointF> points, bool aboveThreshold)
            {
                // The list is copied because the caller clears and reuses its working list after
                // storing each segment.
                this.points = new List<PointF>(points);
                this.AboveThreshold = aboveThreshold;
            }
        }

        // Funzione per dividere una lista secondo una linea di soglia orizzontale
        static List<ListOfPoints> SplitListAccordingToThreshold(List<PointF> points, float threshold)
        {
            List<ListOfPoints> result = new List<ListOfPoints>();

            if (points.Count == 0) return result;

            List<PointF> currentSublist = new List<PointF>();
            bool currentIsAboveLine = true;

            for (int i = 0; i < points.Count; i++)
            {
                if (i == 0)
                {
                    currentSublist.Add(points[i]);
                    // Screen Y grows downward, so a smaller Y means the point lies above the
                    // threshold line.
                    currentIsAboveLine = (points[i].Y < threshold);
                }
                else
                {
                    // Controlla se il punto è al di sopra o al di sotto della soglia
                    bool isAboveThreshold = points[i].Y < threshold;

                    if (isAboveThreshold == currentIsAboveLine)
                    {
                        // Il punto appartiene alla sottolista corrente
                        currentSublist.Add(points[i]);
                    }
                    else // Il cambiamento tra sopra/sotto soglia -> intersezione
                    {
                        // The crossing point ends the current segment and starts the next, so
                        // adjacent coloured segments meet without a gap.
                        var t = FindIntersection(points[i - 1], points[i], threshold);
                        currentIsAboveLine = !currentIsAboveLine;

                        // Aggiunge il punto alla fine della sottolista corrente
                        currentSublist.Add(t);

                        // Aggiunge la sottolista corrente al risultato e ne inizia una nuova
                        result.Add(new ListOfPoints(currentSublist, isAboveThreshold));

                        // La nuova sottolista inizia con l'intersezione
                        currentSublist.Clear();
                        currentSublist.Add(t);
                        currentSublist.Add(points[i]);
                    }
                }
            }

            // Aggiunge l'ultima sottolista
            result.Add(new ListOfPoints(currentSublist, !currentIsAboveLine));

            return result;
        }


        // Funzione per trovare l'intersezione tra una linea e y=yValue
        public static PointF FindIntersection(PointF point1, PointF point2, float yValue)
        {
            // Calcola la pendenza della linea
            float slope = (point2.Y - point1.Y) / (point2.X - point1.X);

            // Calcola la coordinata x dell'intersezione
            float intersectionX = point1.X + (yValue - point1.Y) / slope;

            // Ritorna il punto di intersezione unico
            return new PointF(intersectionX, yValue);
        }


    }
}
