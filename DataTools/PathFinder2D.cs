/*
 * Finds an obstacle-free polyline route across a rectangular sheet, from a fixed start point to an
 * end point given through SetNewEnd, keeping half the cut width of clearance from every dataset
 * entity. Grid nodes spaced GridInterval apart are created lazily and shared through openedNodes.
 * Each Node links Parent toward the end and Son toward the start, and carries StartCost and
 * EndCost. FindPath2 tries a straight line first, may shift the start away from the nearest closed
 * shape, runs a best-first search outward from the end, and then refines the route by expanding
 * costs from both sides in CalculateMinCost. FindPath instead enumerates routes with a recursive
 * depth-first generator. Every route found goes into SolutionsAvailable and is reported through
 * the optional BackgroundWorker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CydeDor;
using ArtDataSet;
using System.ComponentModel;

namespace DataTools
{
    public class PathFinder2D
    {
        /// <summary>
        /// Every route passed to ProcessSolution, stored as its own list in start-to-end order and
        /// in the order found. In the cost-driven searches each new entry was accepted because it
        /// lowered currentBestSolution.
        /// </summary>
        private List<IList<DPoint2D>> solutionsAvailable = new List<IList<DPoint2D>>();
        /// <summary>
        /// Current start node. ExtendStartAndEnd may replace it with a shifted point, keeping the
        /// original in lastAddedStart.
        /// </summary>
        private Node start;
        /// <summary>
        /// Original start, set only when ExtendStartAndEnd moved the start; ProcessSolution puts
        /// its point in front of each route so reported routes still begin at the caller's point.
        /// </summary>
        private Node lastAddedStart;
        /// <summary>
        /// Set by SetNewEnd through AddNewPoint, so it can be an already existing grid node. Both
        /// searches dereference it, so SetNewEnd has to be called first.
        /// </summary>
        private Node end;
        /// <summary>
        /// A point or segment counts as free only if every entity is at least (cutWidth - delta) /
        /// 2 away from it.
        /// </summary>
        private double cutWidth;
        private ArtTSDataBase dataSet;
        private double sheetWidth;
        private double sheetHeight;
        private double gridInterval;
        /// <summary>
        /// Length of the cheapest route known so far, or null before any. Used to prune nodes, and
        /// as the divisor of the progress figure in CalculateMinCost.
        /// </summary>
        private double? currentBestSolution = null;
        /// <summary>
        /// Used as a set of visited nodes, keyed by the node itself. Cleared by CalculateMinCost
        /// and SetNewEnd.
        /// </summary>
        private Dictionary<Node, Node> closed = new Dictionary<Node, Node>();
        /// <summary>
        /// Holds the initial start and every node made by AddNewPoint. AddNewPoint searches it by
        /// proximity so that each grid point maps to a single Node and shares its costs and links.
        /// </summary>
        private IList<Node> openedNodes = new List<Node>();
        private BackgroundWorker worker;
        /// <summary>
        /// Subtracted from the cut width so that clearance exactly at the limit still passes; with
        /// cutWidth 2 the threshold is (2 - 0.01) / 2 = 0.995.
        /// </summary>
        private static double delta = 0.01;

        // Listas finales de nodos inicio y final
        private List<Node> lastStartNodes;
        /// <summary>
        /// Sorted frontiers saved by CalculateMinCost so that a later call resumes where the last
        /// one stopped. SetNewEnd resets only the end list.
        /// </summary>
        private List<Node> lastEndNodes;

        /// <summary>
        /// The start goes into openedNodes so that AddNewPoint returns it for any grid point within
        /// tolerance of it. The grid defaults to half the cut width; for example cutWidth 4 gives
        /// spacing 2.
        /// </summary>
        public PathFinder2D(DPoint2D from, double cutWidth, ArtTSDataBase dataSet, double sheetWidth, double sheetHeight)
        {
            if (from == null)
                throw new ArgumentNullException("from");

            start = new Node(this, from);
            openedNodes.Add(start);

            this.cutWidth = cutWidth;
            this.dataSet = dataSet;
            this.sheetWidth = sheetWidth;
            this.sheetHeight = sheetHeight;
            gridInterval = cutWidth / 2.0;
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<IList<DPoint2D>> SolutionsAvailable
        {
            get { return solutionsAvailable; }
        }

        /// <summary>
        /// False when no worker was supplied.
        /// </summary>
        public bool Cancel
        {
            get { return worker != null ? worker.CancellationPending : false; }
        }

        public double GridInterval
        {
            get { return gridInterval; }
            set { gridInterval = value; }
        }

        /// <summary>
        /// Snaps a value to the nearest multiple of GridInterval. With interval 0.5, 1.26 gives
        /// 2.52, which rounds to 3, giving 1.5. Math.Round rounds halves to even, so 1.25 gives
        /// 2.5, which rounds to 2, giving 1.0. If the interval is zero, the quotient is infinite or
        /// NaN and the input comes back unchanged.
        /// </summary>
        private double Round(double value)
        {
            double calc;
            double val;
            try
            {
                calc = value / GridInterval;
                val = Math.Round(calc) * GridInterval;

                if (Double.IsInfinity(val) || Double.IsNaN(val))
                    return value;

                return val;
            }
            catch (OverflowException)
            {
                return value;
            }
        }

        private DPoint2D Round(DPoint2D round)
        {
            return new DPoint2D(Round(round.X), Round(round.Y));
        }

        /// <summary>
        /// Checks the segment against every entity in dataSet.Entities and fails as soon as one is
        /// closer than the clearance. With no entities, any segment is free.
        /// </summary>
        private bool HasFreePath(DPoint2D p1, DPoint2D p2)
        {
            DLine2D line = new DLine2D(p1, p2);
            double distance;

            foreach (Entity sectionedPoly in dataSet.Entities)
            {
                distance = Methods.MinDistance2D(sectionedPoly, line);
                if (distance < (cutWidth - delta) / 2.0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A point is usable only if it lies inside the sheet by at least PrecisionTolerance on
        /// each side, is not inside a closed shape, and keeps clearance from every entity.
        /// </summary>
        private bool IsInsideSpace(DPoint2D p)
        {
            Entity entity;
            ClosedShape entityShape;

            if (p.X < Methods.PrecisionTolerance ||
                p.Y < Methods.PrecisionTolerance ||
                p.X > sheetWidth - Methods.PrecisionTolerance ||
                p.Y > sheetHeight - Methods.PrecisionTolerance)
            {
                return false;
            }

            foreach (Entity sectionedPoly in dataSet.Entities)
            {
                entity = sectionedPoly;
                entityShape = entity as ClosedShape;

                // Containment is tested separately because a point deep inside a large shape can
                // be farther than the clearance from its outline.
                if (entityShape != null
                    && Methods.IsWithin2D(entityShape, p.X, p.Y))
                    return false;

                if (Methods.MinDistance2D(entity, p) < (cutWidth - delta) / 2d)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Straight segment from the point to the current end node.
        /// </summary>
        private bool HasFreePath2EndPoint(DPoint2D p)
        {
            return HasFreePath(p, end.Value);
        }

        private bool HasFreePath2StartPoint(DPoint2D p)
        {
            return HasFreePath(p, start.Value);
        }

        /// <summary>
        /// Records a route given in start-to-end order. When the start was shifted, the original
        /// start point is put in front of the route.
        /// </summary>
        private void ProcessSolution(IList<DPoint2D> solution)
        {
            if (lastAddedStart != null)
            {
                // Copies the list before inserting, so the caller's list is left unchanged.
                solution = new List<DPoint2D>(solution);
                solution.Insert(0, lastAddedStart.Value);
            }

            solutionsAvailable.Add(new List<DPoint2D>(solution));

            // The route is passed as the progress user state with percentage 100.
            if (worker != null)
                worker.ReportProgress(100, solution);
        }

        private void ReportPercentage(int percentage)
        {
            if (worker != null)
                worker.ReportProgress(percentage);
        }

        /// <summary>
        /// Enumerates routes through EnumeratePaths on the end node. Each one comes back listed
        /// from the end along Son links, so it is reversed into start-to-end order. This search
        /// does no straight-line check and no start shifting.
        /// </summary>
        public void FindPath(BackgroundWorker worker)
        {
            this.worker = worker;

            List<DPoint2D> solution;

            //
            // Proceso de búsqueda de caminos posibles,
            // recorrido de todos los que contengan al punto final especificado
            //
            foreach (IList<DPoint2D> route in end.EnumeratePaths())
            {
                solution = new List<DPoint2D>(route);
                solution.Reverse();
                ProcessSolution(solution);
            }
        }

        /// <summary>
        /// Tries to join each start-frontier node to an end-frontier node with one straight
        /// segment. Returns true if any pair could beat the best cost, whether or not its segment
        /// was free. Empty lists return true, so CalculateMinCost goes on to its pop step, which
        /// handles them.
        /// </summary>
        private bool ProcessPaths(List<Node> startNodes, List<Node> endNodes)
        {
            double cost;
            Node aux;
            List<DPoint2D> coordinates;
            bool found = false;

            if (startNodes.Count == 0 || endNodes.Count == 0)
                return true;

            foreach (Node nodeToCheckStart in startNodes)
            {
                //
                // Si hay acceso directo entre dos nodos menor que el coste óptimo actual, se calcula y asigna
                //
                foreach (Node nodeToCheckEnd in endNodes)
                {
                    // Route cost through this pair, for example StartCost 3 + EndCost 4 + gap 5 =
                    // 12. The pair is used only if no best exists yet or the best is above 12.
                    cost = nodeToCheckStart.StartCost.Value + nodeToCheckEnd.EndCost.Value + DPoint2D.Distance(nodeToCheckStart.Value, nodeToCheckEnd.Value);
                    if (!currentBestSolution.HasValue || currentBestSolution.Value > cost)
                    {
                        found = true;

                        // A blocked first improving pair ends the scan of end nodes for this start
                        // node.
                        if (!HasFreePath(nodeToCheckStart.Value, nodeToCheckEnd.Value))
                            break;

                        // El nodo final es el padre del inicial
                        currentBestSolution = cost;
                        // Joins the two half-chains, so the Parent links from the start node lead
                        // on into the end side and the Son links from the end node lead back into
                        // the start side.
                        nodeToCheckStart.Parent = nodeToCheckEnd;
                        nodeToCheckEnd.Son = nodeToCheckStart;

                        // Appends the end node and its Parent chain up to the end. Then it inserts
                        // the start node and its Son chain at the front, which yields start …
                        // startNode, endNode … end.
                        coordinates = new List<DPoint2D>();
                        for (aux = nodeToCheckEnd; aux != null; aux = aux.Parent)
                            coordinates.Add(aux.Value);
                        for (aux = nodeToCheckStart; aux != null; aux = aux.Son)
                            coordinates.Insert(0, aux.Value);

                        ProcessSolution(coordinates);
                        break;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Main search. It gives up silently if the start is blocked, takes a straight line when
        /// one is free, and otherwise may shift the start. It then expands outward from the end,
        /// taking next whichever queued node lies closest in a straight line to the start.
        /// GetSuccessorsToStart gives each new node a Parent, so Parent chains lead back to the
        /// end. Reaching the start yields a first route, which CalculateMinCost then improves.
        /// </summary>
        public void FindPath2(BackgroundWorker worker)
        {            
            this.worker = worker;

            List<DPoint2D> coordinates;
            List<Node> originList;
            Node nodeToProcess;
            Node auxNode;

            // Start is inside an object or outside the specified space
            if (!IsInsideSpace(start.Value))
                return;

            // Si hay un camino directo sin obstáculos lo selecciona como única solución y vuelve
            if (HasFreePath(start.Value, end.Value))
            {
                coordinates = new List<DPoint2D>();
                coordinates.Add(start.Value);
                coordinates.Add(end.Value);
                ProcessSolution(coordinates);
                return;
            }

            if (!ExtendStartAndEnd())
            {
                return;
            }

            // Add end node to open List
            originList = new List<Node>();
            originList.Add(end);
            // The end is marked visited at once so it is never queued again.
            closed.Add(end, end);

            while ((originList.Count > 0) && !Cancel)
            {
                // Se procesa primero el nodo más cercano al inicio
                originList.Sort(CompareDistancia);

                nodeToProcess = originList[0];
                originList.RemoveAt(0);

                //
                // Si el nodo es el de inicio, se guarda la solución y se optimiza
                //
                if (nodeToProcess.ContainsStart)
                {
                    // Length of the route found, summed along the Parent chain. It gives
                    // CalculateMinCost a bound to prune against.
                    currentBestSolution = nodeToProcess.GetDistanceToEnd();

                    coordinates = new List<DPoint2D>();
                    // Walks from the start through Parents to the end, producing start-first
                    // order. Setting each Parent's Son builds the reverse links that the cost code
                    // and route building follow.
                    for (auxNode = nodeToProcess; auxNode != null; auxNode = auxNode.Parent)
                    {
                        coordinates.Add(auxNode.Value);

                        // Resolución de dependencia cruzada si las tiene
                        if (auxNode.Parent != null)
                            auxNode.Parent.Son = auxNode;
                    }

                    ProcessSolution(coordinates);
                    CalculateMinCost();
                    return;
                }
                //
                // Proceso del nodo más cercano
                //
                var completedPercentage = Math.Max(0, Math.Min(100 - (int)(DPoint2D.Distance(nodeToProcess.Value, start.Value) / DPoint2D.Distance(start.Value, end.Value) * 100d), 100));
                ReportPercentage(completedPercentage);

                foreach (Node child in nodeToProcess.GetSuccessorsToStart())
                {
                    // The closed check queues each node at most once.
                    if (!closed.ContainsKey(child))
                    {
                        originList.Add(child);
                        closed.Add(child, child);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true straight away when the start already has successors toward the end.
        /// Otherwise it finds the closed shape nearest the start and the nearest point on its
        /// outline. It then steps the start directly away from that point, in tenths of
        /// GridInterval, until the new point has successors. Returns false when there is no closed
        /// shape or a stepped point cannot be reached in a straight line.
        /// </summary>
        private bool ExtendStartAndEnd()
        {
            ClosedShape closestClosedShape = null;
            DPoint2D closestPolygonePoint = null;
            double closestDistancePolygonePoint;
            double closestDistanceSegmentPointPolygonePoint;
            double closestDistancePoint = double.PositiveInfinity;
            DPoint2D extendedPoint;

            // This call builds and caches start's end-successor list, and sets son on the nodes in
            // it.
            if (start.GetSuccessorsToEnd().Count > 0)
                return true;
            
            //
            // Obtención del poligono más cercano al punto
            //
            foreach (Entity entity in dataSet)
                if (entity is ClosedShape)
                {                    
                    // The shape cannot be nearer than its bounding box, so a box already farther
                    // than the best distance rules the shape out without an exact test.
                    if (closestClosedShape != null
                        && CydeDor.Methods.MinDistance2D(entity.Bounds, start.Value) > closestDistancePoint)
                            continue;

                    double distance = Methods.MinDistance2D(entity, start.Value);

                    if (closestClosedShape == null || distance < closestDistancePoint)
                    {
                        closestClosedShape = entity as ClosedShape;
                        closestDistancePoint = distance;
                    }
                }

            if (closestClosedShape == null)
                return false;

            closestPolygonePoint = null;
            closestDistancePoint = double.PositiveInfinity;
            //
            // Obtención del punto del segmento más cercano
            //
            foreach (DSegment2D segment in closestClosedShape.Segments)
            {
                if (closestPolygonePoint == null)
                    closestPolygonePoint = CydeDor.Methods.FindNearestPoint2D(segment, start.Value.X, start.Value.Y, out closestDistancePoint, out closestDistancePolygonePoint);
                else
                    if (CydeDor.Methods.MinDistance2D(segment.Bounds, start.Value) < closestDistancePoint)
                    {
                        DPoint2D closest2 = CydeDor.Methods.FindNearestPoint2D(segment, start.Value.X, start.Value.Y, out closestDistanceSegmentPointPolygonePoint, out closestDistancePolygonePoint);

                        if (closestDistanceSegmentPointPolygonePoint < closestDistancePoint)
                        {
                            closestPolygonePoint = closest2;
                            closestDistancePoint = closestDistanceSegmentPointPolygonePoint;
                        }
                    }

            }

            Node prev = start;
            double percentage2;
            // Steps run at 0.1, 0.2 … 1.0 of the interval, so there are at most ten of them,
            // because the accumulated value passes 1.05 after 1.0. Each point is measured from the
            // original start, not from the last step. For example, interval 1, start (5,5) and
            // nearest outline point (5,4) give the direction (0,1) and points (5,5.1), (5,5.2) and
            // so on.
            for (percentage2 = 0.1; prev.GetSuccessorsToEnd().Count == 0 && percentage2 < 1.05; percentage2 += 0.1)
            {
                Vector2D vector = start.Value.ToVector2D().Minus(closestPolygonePoint.ToVector2D()).Normalized();
                extendedPoint = new DPoint2D(vector.Times(percentage2 * gridInterval).Plus(start.Value.ToVector2D()));
                if (!HasFreePath(extendedPoint, start.Value))
                {
                    return false;
                }

                // Stepped nodes are not added to openedNodes.
                prev = new Node(this, extendedPoint);
            }
            // If all ten steps fail to find successors, the start still moves to the last stepped
            // point.
            lastAddedStart = start;
            start = prev;

            return true;
        }

        /// <summary>
        /// Expands costs from both sides. Start-side nodes carry StartCost, the distance back to
        /// the start; end-side nodes carry EndCost. The first call seeds the lists with start at
        /// cost 0 and end at cost 0; later calls reuse the saved frontiers. Each round tries direct
        /// joins, then expands the cheapest node on each side. The loop stops on cancel, when no
        /// join could improve, when both frontiers are empty, or when the two frontier minima
        /// together exceed the best cost. currentBestSolution must already hold a value, as
        /// FindPath2 ensures.
        /// </summary>
        private void CalculateMinCost()
        {
            List<Node> startNodes;
            List<Node> endNodes;
            double? nodeLessStartCost;
            double? nodeLessEndCost;

            closed.Clear();

            if (lastStartNodes == null)
            {
                startNodes = new List<Node>();
                startNodes.Add(start);
                start.StartCost = 0;
            }
            else
                startNodes = lastStartNodes;

            if (lastEndNodes == null)
            {
                endNodes = new List<Node>();
                endNodes.Add(end);
                end.EndCost = 0;
            }
            else
                endNodes = lastEndNodes;

            do
            {
                // ProcessPaths returning false means no pair of frontier nodes could beat the
                // best, so the search ends.
                if (Cancel || !ProcessPaths(startNodes, endNodes))
                    break;

                nodeLessEndCost = GetAndRemoveLessEndCost(endNodes);
                nodeLessStartCost = GetAndRemoveLessStartCost(startNodes);

                // Example: frontier minima 30 and 40 against a best of 100 give 70 percent, capped
                // at 100.
                var completedPercentage = Math.Min(100, (int)((((nodeLessStartCost ?? 0) + (nodeLessEndCost ?? 0)) / currentBestSolution.Value) * 100));
                ReportPercentage(completedPercentage);

                if (nodeLessEndCost == null && nodeLessStartCost == null)
                    break;
            }
            while ((nodeLessStartCost ?? 0) + (nodeLessEndCost ?? 0) <= currentBestSolution.Value);

            // The frontiers are saved even after a cancel, so a later call continues from them.
            lastEndNodes = endNodes;
            lastStartNodes = startNodes;
        }

        /// <summary>
        /// Pops the node with the lowest StartCost, since the list is kept ascending. A node that
        /// also has an EndCost is recorded as a route if its total beats the best. For each
        /// successor toward the end, a child whose EndCost makes the join cheaper is linked and
        /// recorded. Children not yet costed are given a StartCost, pruned if they cannot beat the
        /// best, and otherwise inserted in order. Returns the new head cost, or null when the list
        /// is empty.
        /// </summary>
        private double? GetAndRemoveLessStartCost(List<Node> nodes)
        {
            if (nodes.Count == 0)
                return null;

            // Node con valor mínimo. Es el primero de la lista
            Node currentNode = nodes[0];
            List<DPoint2D> solution;
            Node aux;
            double calculatedDistanceFromChild;
            int midPoint;
            int begin;
            int top;

            nodes.RemoveAt(0);

            // ¿El coste de una solución por este nodo es menor que el actual?
            if (currentNode.EndCost.HasValue)
            {
                // A lifted nullable comparison, which is false while currentBestSolution is null.
                if (currentNode.StartCost + currentNode.EndCost < currentBestSolution)
                {
                    currentBestSolution = currentNode.StartCost + currentNode.EndCost;
                    
                    solution = new List<DPoint2D>();

                    // Parents from the node to the end are appended, then Sons toward the start
                    // are inserted at the front, giving start-to-end order.
                    for (aux = currentNode; aux != null; aux = aux.Parent)
                        solution.Add(aux.Value);

                    for (aux = currentNode.Son; aux != null; aux = aux.Son)
                        solution.Insert(0, aux.Value);

                    ProcessSolution(solution);
                }
            }

            //
            // Calcula el mínimo coste Start -> nodo para todos los adyacentes al nodo líder (menor coste)
            //
            foreach (Node child in currentNode.GetSuccessorsToEnd())
            {
                // Calculo la distancia en línea recta entre el solucionador y el hijo
                calculatedDistanceFromChild = DPoint2D.Distance(child.Value, currentNode.Value);

                //It has already distance to end assigned?
                if (child.EndCost.HasValue)
                {
                    // Example: child EndCost 10, edge 2 and node StartCost 5 give 17. Against a
                    // best of 20 the join is taken and the best becomes 17.
                    if (child.EndCost.Value + calculatedDistanceFromChild + currentNode.StartCost < currentBestSolution.Value)
                    {
                        // Links the node to the child so that both chains meet into one route.
                        child.Son = currentNode;
                        currentNode.Parent = child;
                        currentBestSolution = currentNode.StartCost + child.EndCost + calculatedDistanceFromChild;

                        solution = new List<DPoint2D>();
                        for (aux = child; aux != null; aux = aux.Parent)
                            solution.Add(aux.Value);
                        for (aux = currentNode; aux != null; aux = aux.Son)
                            solution.Insert(0, aux.Value);

                        ProcessSolution(solution);
                    }
                }

                // The end is never queued on the start side; its cost is fixed at 0 on the other
                // side.
                if (!child.ContainsEnd)
                {
                    // Only children without a StartCost are costed and queued. Already costed
                    // children keep their cost.
                    if (!child.StartCost.HasValue)
                    {
                        ProcessNodeStartCostIfNeeded(child);

                        if (currentBestSolution.HasValue)
                        {
                            // Si el costo mínimo de este nodo no mejora la solución actual no se añade a los nodos pendientes de evaluar
                            if (child.EndCost.HasValue)
                            {
                                if (!(child.EndCost.Value + child.StartCost.Value < currentBestSolution.Value))
                                    continue;
                            }

                            // The straight distance to the end is a lower bound on the rest of the
                            // route. Example: StartCost 12 plus straight distance 9 gives 21,
                            // which is not below a best of 20, so the child is dropped.
                            if (!(child.StartCost.Value + DPoint2D.Distance(child.Value, end.Value) < currentBestSolution.Value))
                                continue;
                        }

                        // Calculando la Posición del nodo en la lista de nodos abiertos ordenados
                        begin = 0;
                        top = nodes.Count;
                        while (begin < top)
                        {
                            midPoint = (begin + top) / 2;
                            if (nodes[midPoint].StartCost.Value < child.StartCost.Value)
                                begin = midPoint + 1;
                            else
                                top = midPoint;
                        }
                        nodes.Insert(begin, child);
                    }
                }
            }

            return nodes.Count > 0 ? nodes[0].StartCost : null;
        }

        /// <summary>
        /// The end-side counterpart of GetAndRemoveLessStartCost. It pops the lowest EndCost and
        /// expands successors toward the start. It never queues the start, and it uses the straight
        /// distance to the start as the pruning bound.
        /// </summary>
        private double? GetAndRemoveLessEndCost(List<Node> nodes)
        {
            if (nodes.Count == 0)
                return null;

            // Node con valor mínimo. Es el primero de la lista
            Node currentNode = nodes[0];
            List<DPoint2D> solution;
            Node aux;
            double calculatedDistanceFromChild;
            int midPoint;
            int begin;
            int top;

            nodes.RemoveAt(0);

            // ¿El coste de una solución por este nodo es menor que el actual?
            if (currentNode.StartCost.HasValue)
            {
                if (currentNode.StartCost + currentNode.EndCost < currentBestSolution)
                {
                    currentBestSolution = currentNode.StartCost + currentNode.EndCost;

                    solution = new List<DPoint2D>();

                    for (aux = currentNode; aux != null; aux = aux.Parent)
                        solution.Add(aux.Value);

                    for (aux = currentNode.Son; aux != null; aux = aux.Son)
                        solution.Insert(0, aux.Value);

                    ProcessSolution(solution);
                }
            }

            //
            // Calcula el mínimo coste nodo -> End para todos los adyacentes al nodo líder (menor coste)
            //
            foreach (Node child in currentNode.GetSuccessorsToStart())
            {
                // Calculo la distancia en línea recta entre el solucionador y el hijo
                calculatedDistanceFromChild = DPoint2D.Distance(child.Value, currentNode.Value);

                //It has already distance to start assigned?
                if (child.StartCost.HasValue)
                {
                    // Example: child StartCost 6, edge 3 and node EndCost 8 give 17, which is
                    // taken if it beats the best.
                    if (child.StartCost.Value + calculatedDistanceFromChild + currentNode.EndCost < currentBestSolution.Value)
                    {
                        child.Parent = currentNode;
                        currentNode.Son = child;
                        currentBestSolution = child.StartCost + currentNode.EndCost + calculatedDistanceFromChild;

                        solution = new List<DPoint2D>();
                        // Parents from this node to the end are appended first, then the child and
                        // its Sons are inserted at the front.
                        for (aux = currentNode; aux != null; aux = aux.Parent)
                            solution.Add(aux.Value);
                        for (aux = child; aux != null; aux = aux.Son)
                            solution.Insert(0, aux.Value);

                        ProcessSolution(solution);
                    }
                }

                if (!child.ContainsStart)
                {
                    if (!child.EndCost.HasValue)
                    {
                        ProcessNodeEndCostIfNeeded(child);

                        if (currentBestSolution.HasValue)
                        {
                            // Si el costo mínimo de este nodo no mejora la solución actual no se añade a los nodos pendientes de evaluar
                            if (child.StartCost.HasValue)
                            {
                                if (!(child.StartCost.Value + child.EndCost.Value < currentBestSolution.Value))
                                    continue;
                            }

                            if (!(child.EndCost.Value + DPoint2D.Distance(child.Value, start.Value) < currentBestSolution.Value))
                                continue;
                        }

                        // Calculando la Posición del nodo en la lista de nodos abiertos ordenados
                        begin = 0;
                        top = nodes.Count;
                        while (begin < top)
                        {
                            midPoint = (begin + top) / 2;
                            if (nodes[midPoint].EndCost.Value < child.EndCost.Value)
                                begin = midPoint + 1;
                            else
                                top = midPoint;
                        }
                        nodes.Insert(begin, child);
                    }
                }
            }

            return nodes.Count > 0 ? nodes[0].EndCost : null;
        }

        /// <summary>
        /// When the start is in direct view, StartCost is the straight distance and Son is the
        /// start. Otherwise it takes the cheapest successor that already has a StartCost and adds
        /// the edge length. Example: neighbours at 7 plus 1 and at 5 plus 1.41 give 6.41, with Son
        /// set to the second neighbour. If no successor has a cost, StartCost stays unset.
        /// </summary>
        private void ProcessNodeStartCostIfNeeded(Node node)
        {
            if (HasFreePath2StartPoint(node.Value))
            {
                if (!node.ContainsStart)
                {
                    // Con acceso directo al inicio, el coste es la distancia en línea recta
                    node.StartCost = DPoint2D.Distance(node.Value, start.Value);
                    node.Son = start;
                }
            }
            else
            {
                foreach (Node child in node.GetSuccessorsToStart())
                {
                    if (!child.StartCost.HasValue)
                        continue;

                    var totalDistance = DPoint2D.Distance(child.Value, node.Value);
                    // Keeps an existing StartCost unless this neighbour gives a strictly lower
                    // one.
                    if (node.StartCost.HasValue && !(child.StartCost.Value + totalDistance < node.StartCost.Value))
                    {
                        // If node has already a lower distance to start == do not modify
                        continue;
                    }

                    node.StartCost = child.StartCost.Value + totalDistance;
                    node.Son = child;
                }
            }
        }

        /// <summary>
        /// Mirror of ProcessNodeStartCostIfNeeded for EndCost and Parent, measured toward the end.
        /// </summary>
        private void ProcessNodeEndCostIfNeeded(Node node)
        {
            if (HasFreePath2EndPoint(node.Value))
            {
                if (!node.ContainsEnd)
                {
                    // Con acceso directo al final, el coste es la distancia en línea recta
                    node.EndCost = DPoint2D.Distance(node.Value, end.Value);
                    node.Parent = end;
                }
            }
            else
            {
                foreach (Node child in node.GetSuccessorsToEnd())
                {
                    if (!child.EndCost.HasValue)
                        continue;

                    var totalDistance = DPoint2D.Distance(child.Value, node.Value);
                    if (node.EndCost.HasValue && !(child.EndCost.Value + totalDistance < node.EndCost.Value))
                    {
                        // If node has already a lower distance to end == do not modify
                        continue;
                    }

                    node.EndCost = child.EndCost.Value + totalDistance;
                    node.Parent = child;
                }
            }
        }

        /// <summary>
        /// Linear search for a node within PrecisionTolerance of the point. Reusing it keeps one
        /// Node per grid location, so costs and links set from different directions land on the
        /// same object. IsOutOfSpace is computed once, when a node is created.
        /// </summary>
        private Node AddNewPoint(DPoint2D point)
        {
            Node nodeAlreadyExists = null;

            foreach (Node node in openedNodes)
            {
                if (DPoint2D.Distance(point, node.Value) < Methods.PrecisionTolerance)
                {
                    nodeAlreadyExists = node;
                    break;
                }
            }

            if (nodeAlreadyExists == null)
            {
                nodeAlreadyExists = new Node(this, point);
                openedNodes.Add(nodeAlreadyExists);
                nodeAlreadyExists.IsOutOfSpace = !IsInsideSpace(point);
            }
            return nodeAlreadyExists;
        }

        /// <summary>
        /// On later calls it drops the old end from openedNodes and clears the end-side state of
        /// every remaining node: Parent, the discarded flag and EndCost. Start-side data, namely
        /// StartCost, Son, start successors and lastStartNodes, is kept for reuse. The best cost,
        /// the end frontier and the visited set are reset so the next search starts over.
        /// </summary>
        public void SetNewEnd(DPoint2D point)
        {
            Node nodeToReset;

            // En la primera llamada no hay nodo final a borrar
            if (end != null)
            {
                openedNodes.Remove(end);

                // Limpieza de estados de todos los nodos por los cambios de nodo final
                foreach (Node tmpNode in openedNodes)
                {
                    nodeToReset = tmpNode;
                    nodeToReset.Parent = null;
                    nodeToReset.SetDiscarded(false);
                    nodeToReset.EndCost = null;

                    // Successor lists with exactly one entry are dropped. These include the list
                    // GetSuccessorsToEnd builds when the old end was in direct view, so they get
                    // rebuilt against the new end.
                    if (nodeToReset.endSuccessors == null)
                        continue;
                    if (nodeToReset.endSuccessors.Count == 1)
                        nodeToReset.endSuccessors = null;
                }

                // El coste mínimo deberá recalcularse para el nuevo nodo final y obtenerse su ruta
                currentBestSolution = null;
                lastEndNodes = null;

                // Limpiar las evaluaciones anteriores
                closed.Clear();
            }

            // If the new point matches an existing node within tolerance, that node becomes the
            // end.
            end = AddNewPoint(point);
        }

        #region private methods

        /// <summary>
        /// Orders nodes by straight-line distance to the current start, so the nearest comes first
        /// in FindPath2's queue.
        /// </summary>
        private int CompareDistancia(Node left, Node right)
        {
            return DPoint2D.Distance(left.Value, start.Value).CompareTo(DPoint2D.Distance(right.Value, start.Value));
        }
        #endregion

        /// <summary>
        /// Search node bound to its finder, which it uses to read start, end, closed and the best
        /// cost. Parent leads toward the end and Son toward the start. StartCost and EndCost drive
        /// CalculateMinCost, while the distance methods and the discarded flag drive Explore.
        /// </summary>
        private sealed class Node
        {
            private DPoint2D point;
            private Node parent;
            private Node son;
            private PathFinder2D finder;
            /// <summary>
            /// Cached on first request. It is never reset, even when the start node changes.
            /// </summary>
            private IList<Node> startSuccessors;
            /// <summary>
            /// Internal so that SetNewEnd can drop it when the end moves.
            /// </summary>
            internal IList<Node> endSuccessors;
            private bool isOutOfSpace;
            private bool discarded;
            private double? startCost;
            private double? endCost;

            public Node(PathFinder2D finder, DPoint2D point)
            {
                this.finder = finder;
                this.point = point;
            }

            public DPoint2D Value
            {
                get { return point; }
            }

            // Nodo siguiente en dirección al final
            public Node Parent
            {
                get { return parent; }
                set { parent = value; }
            }

            // Nodo siguiente en dirección al inicio
            public Node Son
            {
                get { return son; }
                set { son = value; }
            }

            /// <summary>
            /// Reference comparison with the finder's current end, so an old end stops matching
            /// after SetNewEnd.
            /// </summary>
            public bool ContainsEnd
            {
                get { return this == finder.end; }
            }

            public bool ContainsStart
            {
                get { return this == finder.start; }
            }

            public bool IsOutOfSpace
            {
                get { return isOutOfSpace; }
                set { isOutOfSpace = value; }
            }

            /// <summary>
            /// Recursive sum of segment lengths along the Parent chain, or null if the chain stops
            /// before reaching the end. Example: node to A is 3 and A to the end is 4, giving 7.
            /// </summary>
            public double? GetDistanceToEnd()
            {
                if (ContainsEnd)
                    return 0d;

                if (parent == null)
                    return null;

                double? parentDistance = parent.GetDistanceToEnd();
                if (!parentDistance.HasValue)
                    return null;

                return parentDistance.Value + DPoint2D.Distance(parent.point, point);
            }

            /// <summary>
            /// Same as GetDistanceToEnd, following Son links toward the start.
            /// </summary>
            public double? GetDistanceToStart()
            {
                if (ContainsStart)
                    return 0d;

                if (son == null)
                    return null;

                double? sonDistance = son.GetDistanceToStart();
                if (!sonDistance.HasValue)
                    return null;

                return sonDistance.Value + DPoint2D.Distance(son.point, point);
            }

            public double? EndCost
            {
                get { return endCost; }
                set { endCost = value; }
            }

            public double? StartCost
            {
                get { return startCost; }
                set { startCost = value; }
            }

            /// <summary>
            /// Once set, the flag stays set until SetDiscarded clears it. Nothing is discarded
            /// before a best route exists, and the start never is. Example with a best of 20:
            /// distance to start 8 plus distance to end 13 is 21, which is over 20, so the node is
            /// discarded.
            /// </summary>
            public bool IsDiscarded()
            {
                if (discarded)
                    return true;

                if (ContainsStart)
                    return false;

                if (!finder.currentBestSolution.HasValue)
                    return false;

                double? distanceToStart = GetDistanceToStart();
                if (distanceToStart.HasValue && distanceToStart.Value > finder.currentBestSolution.Value)
                    return discarded = true;

                double? distanceToEnd = GetDistanceToEnd();
                if (distanceToEnd.HasValue && distanceToEnd.Value > finder.currentBestSolution.Value)
                    return discarded = true;

                discarded = distanceToStart.HasValue && distanceToEnd.HasValue
                    && distanceToStart.Value + distanceToEnd.Value > finder.currentBestSolution.Value;
                return discarded;
            }

            internal void SetDiscarded(bool discarded)
            {
                this.discarded = discarded;
            }

            /// <summary>
            /// If the start is in direct view, the only successor is the start itself; otherwise
            /// the successors are grid neighbours. Each call gives every successor without a Parent
            /// this node as Parent. FindPath2 relies on that side effect to build chains back to
            /// the end.
            /// </summary>
            internal IList<Node> GetSuccessorsToStart()
            {
                if (startSuccessors == null)
                {
                    if (finder.HasFreePath2StartPoint(point))
                    {
                        startSuccessors = new List<Node>();
                        startSuccessors.Add(finder.start);
                    }
                    else
                        startSuccessors = new List<Node>(CreateNeighbours());
                }

                foreach (Node node in startSuccessors)
                {
                    if (node.parent == null)
                        node.parent = this;
                }

                return startSuccessors;
            }

            /// <summary>
            /// Mirror of GetSuccessorsToStart toward the end. It sets son on successors that have
            /// none.
            /// </summary>
            internal IList<Node> GetSuccessorsToEnd()
            {
                if (endSuccessors == null)
                {
                    if (finder.HasFreePath2EndPoint(point))
                    {
                        endSuccessors = new List<Node>();
                        endSuccessors.Add(finder.end);
                    }
                    else
                        endSuccessors = new List<Node>(CreateNeighbours());
                }

                foreach (Node node in endSuccessors)
                {
                    if (node.son == null)
                        node.son = this;
                }

                return endSuccessors;
            }

            /// <summary>
            /// The end node gets the grid points around it: its snapped point, plus on each axis
            /// the neighbour on the side where the end lies, which gives 1, 2 or 4 points. Example
            /// with interval 1 and end (3.3,5): xs are 3 and 4, ys is 5, giving (3,5) and (4,5).
            /// Any other node gets the eight surrounding snapped points. Neighbours outside the
            /// space or without a free segment are removed.
            /// </summary>
            private IList<Node> CreateNeighbours()
            {
                List<Node> neighbours = new List<Node>();
                double x;
                double y;
                double offsetX;
                double offsetY;
                List<double> gridXs;
                List<double> gridYs;

                if (ContainsEnd)
                {
                    // Puntos de la rejilla que rodean al nodo final
                    x = finder.Round(point.X);
                    y = finder.Round(point.Y);
                    offsetX = point.X - x;
                    offsetY = point.Y - y;

                    gridXs = new List<double>();
                    gridYs = new List<double>();

                    gridXs.Add(x);
                    if (offsetX < -Methods.PrecisionTolerance)
                        gridXs.Add(x - finder.GridInterval);
                    else if (offsetX > Methods.PrecisionTolerance)
                        gridXs.Add(x + finder.GridInterval);

                    gridYs.Add(y);
                    if (offsetY < -Methods.PrecisionTolerance)
                        gridYs.Add(y - finder.GridInterval);
                    else if (offsetY > Methods.PrecisionTolerance)
                        gridYs.Add(y + finder.GridInterval);

                    foreach (double gridX in gridXs)
                    {
                        foreach (double gridY in gridYs)
                            neighbours.Add(finder.AddNewPoint(finder.Round(new DPoint2D(gridX, gridY))));
                    }
                }
                else
                {
                    neighbours.Add(finder.AddNewPoint(finder.Round(new DPoint2D(point.X - finder.gridInterval, point.Y + finder.gridInterval))));
                    neighbours.Add(finder.AddNewPoint(finder.Round(new DPoint2D(point.X, point.Y + finder.gridInterval))));
                    neighbours.Add(finder.AddNewPoint(finder.Round(new DPoint2D(point.X + finder.gridInterval, point.Y + finder.gridInterval))));
                    neighbours.Add(finder.AddNewPoint(finder.Round(new DPoint2D(point.X + finder.gridInterval, point.Y))));
                    neighbours.Add(finder.AddNewPoint(finder.Round(new DPoint2D(point.X + finder.gridInterval, point.Y - finder.gridInterval))));
                    neighbours.Add(finder.AddNewPoint(finder.Round(new DPoint2D(point.X, point.Y - finder.gridInterval))));
                    neighbours.Add(finder.AddNewPoint(finder.Round(new DPoint2D(point.X - finder.gridInterval, point.Y - finder.gridInterval))));
                    neighbours.Add(finder.AddNewPoint(finder.Round(new DPoint2D(point.X - finder.gridInterval, point.Y))));
                }

                // Se descartan los vecinos fuera del espacio o sin camino libre
                for (int i = neighbours.Count - 1; i >= 0; i--)
                {
                    if (neighbours[i].IsOutOfSpace || !finder.HasFreePath(point, neighbours[i].point))
                        neighbours.RemoveAt(i);
                }

                return neighbours;
            }

            /// <summary>
            /// Lazily yields, for each success reported by Explore, the path from this node along
            /// Son links to the start. It stops at the first failure. It yields nothing if this
            /// node or the start is out of space.
            /// </summary>
            internal IEnumerable<IList<DPoint2D>> EnumeratePaths()
            {
                List<DPoint2D> path;
                Node node;

                if (finder.start.IsOutOfSpace || IsOutOfSpace)
                    yield break;

                foreach (bool found in Explore())
                {
                    if (!found)
                        yield break;

                    path = new List<DPoint2D>();
                    for (node = this; node != null; node = node.son)
                        path.Add(node.point);

                    yield return path;
                }
            }

            /// <summary>
            /// Recursive depth-first generator that yields true whenever this node has a Son chain
            /// to the start. The start yields true once. A visited node yields whether it has a son
            /// and is still not discarded. A discarded node is marked visited and yields nothing.
            /// Successors are sorted into candidates, explored in order of straight distance to the
            /// start, and the cheapest result becomes son. Each result also updates the finder's
            /// best total.
            /// </summary>
            private IEnumerable<bool> Explore()
            {
                IList<Node> candidates;
                Node candidate;
                double distance;
                double? distanceToEnd;
                double? successorDistanceToEnd;
                double? bestCost;
                double ownDistanceToEnd;
                double cost;
                double totalCost;

                if (finder.Cancel)
                    yield break;

                if (ContainsStart)
                {
                    yield return true;
                    yield break;
                }

                if (finder.closed.ContainsKey(this))
                {
                    yield return son != null && !IsDiscarded();
                    yield break;
                }

                if (IsDiscarded())
                {
                    finder.closed.Add(this, this);
                    yield break;
                }

                candidates = new List<Node>();
                foreach (Node successor in GetSuccessorsToStart())
                {
                    // A successor that is the start ends the search: son becomes the start and the
                    // node is marked visited. Parent links are swapped if going through one side
                    // shortens the other's distance to the end.
                    if (successor.ContainsStart)
                    {
                        son = successor;
                        finder.closed.Add(this, this);

                        distance = DPoint2D.Distance(point, successor.point);
                        distanceToEnd = GetDistanceToEnd();
                        successorDistanceToEnd = successor.GetDistanceToEnd();

                        // Lifted nullable comparisons, which are false when either distance is
                        // unknown.
                        if (successorDistanceToEnd > distanceToEnd + distance)
                        {
                            successor.parent = this;
                            candidates.Add(successor);
                        }
                        else if (distanceToEnd > successorDistanceToEnd + distance)
                            parent = successor;

                        yield return !IsDiscarded();
                        yield break;
                    }

                    if (finder.closed.ContainsKey(successor))
                    {
                        if (successor.son != null && !IsDiscarded())
                            candidates.Add(successor);
                    }
                    else if (successor.parent != this)
                    {
                        distance = DPoint2D.Distance(point, successor.point);
                        distanceToEnd = GetDistanceToEnd();
                        successorDistanceToEnd = successor.GetDistanceToEnd();

                        // Takes the successor as a candidate with this node as its Parent if that
                        // shortens its distance to the end. Otherwise it adopts the successor as
                        // Parent when that shortens this node's distance.
                        if (successorDistanceToEnd > distanceToEnd + distance)
                        {
                            successor.parent = this;
                            candidates.Add(successor);
                        }
                        else if (distanceToEnd > successorDistanceToEnd + distance)
                            parent = successor;
                    }
                    else
                        candidates.Add(successor);
                }

                bestCost = null;
                // Requires this node to have a Parent chain that reaches the end.
                ownDistanceToEnd = GetDistanceToEnd().Value;
                candidates = SortByDistanceToStart(candidates);

                while (candidates.Count > 0)
                {
                    candidate = candidates[0];
                    candidates.RemoveAt(0);

                    foreach (bool found in candidate.Explore())
                    {
                        if (!found)
                            break;

                        // Cost back to the start through the candidate. Example: candidate at 10
                        // from the start plus an edge of 1.41 gives 11.41.
                        cost = candidate.GetDistanceToStart().Value + DPoint2D.Distance(candidate.point, point);
                        if (!bestCost.HasValue || bestCost.Value > cost)
                        {
                            // Si hay camino libre al siguiente del candidato se salta el candidato
                            if (!candidate.ContainsStart && finder.HasFreePath(point, candidate.son.point))
                            {
                                son = candidate.son;
                                cost = son.GetDistanceToStart().Value + DPoint2D.Distance(son.point, point);
                            }
                            else
                                son = candidate;

                            bestCost = cost;
                            // The total adds the fixed distance to the end, and the finder's best
                            // is lowered when this total is smaller.
                            totalCost = cost + ownDistanceToEnd;
                            if (!finder.currentBestSolution.HasValue || totalCost < finder.currentBestSolution.Value)
                                finder.currentBestSolution = totalCost;
                        }

                        if (son != null && !IsDiscarded())
                            yield return true;
                    }
                }
            }

            /// <summary>
            /// Array.Sort with the distances as keys reorders the nodes alongside them. Nodes at
            /// equal distance come out in no fixed order.
            /// </summary>
            private IList<Node> SortByDistanceToStart(IList<Node> nodes)
            {
                Node[] sortedNodes = new Node[nodes.Count];
                double[] distances = new double[sortedNodes.Length];

                for (int i = 0; i < sortedNodes.Length; i++)
                {
                    sortedNodes[i] = nodes[i];
                    distances[i] = DPoint2D.Distance(sortedNodes[i].Value, finder.start.Value);
                }

                Array.Sort(distances, sortedNodes);
                return new List<Node>(sortedNodes);
            }

            public override string ToString()
            {
                return point.ToString();
            }
        }
    }
}
