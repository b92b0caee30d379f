namespace ArtCad
{
    partial class FormArtCad
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormArtCad));
            this.mainMenuStripLarge = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.printerSetupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printerPreviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.acceptPartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.undoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.redoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.attributesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.copyObjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.eraseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.moveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rotateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scaleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mirrorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.explodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.joinToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.trimToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.extentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filletToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomRealtimeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomPreviousToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomExtentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomInToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomOutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomSelectedObjectsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.panRealtimeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panPointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.dViewsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.topPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bottomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.leftToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.frontToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator29 = new System.Windows.Forms.ToolStripSeparator();
            this.sWIsometricToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sEIsometricToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nWIsometricToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nEIsometricToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator30 = new System.Windows.Forms.ToolStripSeparator();
            this.viewpointPresetsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
            this.onlyCurrentLayerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
            this.toolbarsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.standardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.objectPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.drawtbToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modifyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.commandLineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.objectSnaptbToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dimensionStyleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.magnifierToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.navigatoraerialViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.formatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.layersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.layersOrderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.colorsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lineTypesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lineWeightsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator19 = new System.Windows.Forms.ToolStripSeparator();
            this.textStylesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dimensionStylesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pointStylesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.multilineStylesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator20 = new System.Windows.Forms.ToolStripSeparator();
            this.blocksToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.attributeManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xrefManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.drawToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.constructionLineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.multilineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
            this.polylineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.polygonToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rectangleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator22 = new System.Windows.Forms.ToolStripSeparator();
            this.arcToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pointsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator25 = new System.Windows.Forms.ToolStripSeparator();
            this.startCenterEndToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startCenterAngleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startCenterLengthToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator26 = new System.Windows.Forms.ToolStripSeparator();
            this.startEndAngleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startEndDirectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startEndRadiusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator27 = new System.Windows.Forms.ToolStripSeparator();
            this.centerStartEndToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.centerStartAngleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.centerStartLengthToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator28 = new System.Windows.Forms.ToolStripSeparator();
            this.continueToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.circleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.centreRadiusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.centreDiameterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pointsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.pointsToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.splineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ellipseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator23 = new System.Windows.Forms.ToolStripSeparator();
            this.pointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.textToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.multilineTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.singleLineTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowsTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hatchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator24 = new System.Windows.Forms.ToolStripSeparator();
            this.createBlockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertBlockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.defineAttributesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dimensionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.linearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alignedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ordinateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.radiusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.diameterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.angularToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator31 = new System.Windows.Forms.ToolStripSeparator();
            this.leaderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.centreMarkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator32 = new System.Windows.Forms.ToolStripSeparator();
            this.stylesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.blockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.externalReferenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rasterImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.arcViewShapefileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator33 = new System.Windows.Forms.ToolStripSeparator();
            this.xrefManagerInsertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageManagerInsertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.byIdentifierToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.byUserDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.byTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator34 = new System.Windows.Forms.ToolStripSeparator();
            this.byPointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.byRectangleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.byPolygonToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.byPolylineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.byDistanceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator35 = new System.Windows.Forms.ToolStripSeparator();
            this.currentLayerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.distanceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.distanceAlongPolylineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.areaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.areaByInnerPointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calibrateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator36 = new System.Windows.Forms.ToolStripSeparator();
            this.gridToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.polarTrackingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.objectSnapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toEndpointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toMidpointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toCentreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toIntersectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toPerpendicularToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toTangentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toNearestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toGripToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator37 = new System.Windows.Forms.ToolStripSeparator();
            this.convertTTFToVCFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.convertSHXToVCFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.installedArtCADFontsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator38 = new System.Windows.Forms.ToolStripSeparator();
            this.draToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.makeRasterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plugInsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tipOfTheDayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator39 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutArtCADToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.standardToolStrip = new System.Windows.Forms.ToolStrip();
            this.newToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.OpenToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.recentToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.saveToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.printToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.printPreviewToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.panRealtimeToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.zoomRealtimeToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.zoomWindowToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.zoomExtentsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.zoomPreviousToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.magnifierToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.cutToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.copyToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.pasteToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.undoToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.redoToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.measureDistanceToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.measureAreaToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.polygonAreaToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.helpToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.mainContainer = new System.Windows.Forms.ToolStripContainer();
            this.commandToolStrip = new System.Windows.Forms.ToolStrip();
            this.acceptToolStrip = new System.Windows.Forms.ToolStrip();
            this.acceptToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator41 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.mainStatusStrip = new System.Windows.Forms.StatusStrip();
            this.mainStatusLabel0 = new System.Windows.Forms.ToolStripStatusLabel();
            this.mainStatusProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.mainStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.mainStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.Ribbon = new Qios.DevSuite.Components.Ribbon.QRibbon();
            this.ribbonPageDrawing = new Qios.DevSuite.Components.Ribbon.QRibbonPage();
            this.rbnPanelCad = new Qios.DevSuite.Components.Ribbon.QRibbonPanel();
            this.rbnCreateShapes = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.rbnModifyShapes = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.VeCAD = new AxVECAD_OCXLib.AxVecad();
            this.editToolStrip = new System.Windows.Forms.ToolStrip();
            this.editPropertiesToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.eraseToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.editCopyToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.editMoveToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.editRotateToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.editScaleToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.editMirrorToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.editExplodeToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.editJoinToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.editTrimToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.editExtendToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.drawToolStrip = new System.Windows.Forms.ToolStrip();
            this.drawPointToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.drawLineToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.drawXLineToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.drawMLineToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.drawPolylineToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.drawPolygonToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.drawRectangleToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.drawSplineToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.drawCircleCentreRadiusToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.drawEllipseToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.drawArc3PointsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.insertImageToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.drawTextToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.insertBlockToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.drawMakeBlockToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.drawHatchToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.smallMenuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItemSmall = new System.Windows.Forms.ToolStripMenuItem();
            this.createShapesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modifyShapesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator40 = new System.Windows.Forms.ToolStripSeparator();
            this.objectPropertiesToolStrip = new System.Windows.Forms.ToolStrip();
            this.layersToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.layersOrderToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.layersLabel = new OwnerToolStripLabel();
            this.toolStripSeparator42 = new System.Windows.Forms.ToolStripSeparator();
            this.coloursLabel = new OwnerToolStripLabel();
            this.toolStripSeparator43 = new System.Windows.Forms.ToolStripSeparator();
            this.lineTypesToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.linetypesLabel = new OwnerToolStripLabel();
            this.toolStripSeparator44 = new System.Windows.Forms.ToolStripSeparator();
            this.lineWeightsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.lineweightsLabel = new OwnerToolStripLabel();
            this.dimensionToolStrip = new System.Windows.Forms.ToolStrip();
            this.linearDimensionToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.alignedDimensionToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.ordinateDimensionToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.radiusDimensionToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.DiameterDimensionToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.AngularDimensionToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator45 = new System.Windows.Forms.ToolStripSeparator();
            this.quickLeaderToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.centreMarkToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator46 = new System.Windows.Forms.ToolStripSeparator();
            this.dimensionStylesLabel = new OwnerToolStripLabel();
            this.dimensionStylesToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.snapToolStrip = new System.Windows.Forms.ToolStrip();
            this.endPointToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.midPointToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.centreToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.pointToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.intersectionToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.perpendicularToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.tangentToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.nearestToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.gripToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.snapClearToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.snapSettingsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.polarTrackingToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.coordGridToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.mouseCoordinateUpdateTimer = new System.Windows.Forms.Timer(this.components);
            this.mainMenuStripLarge.SuspendLayout();
            this.standardToolStrip.SuspendLayout();
            this.mainContainer.BottomToolStripPanel.SuspendLayout();
            this.mainContainer.ContentPanel.SuspendLayout();
            this.mainContainer.LeftToolStripPanel.SuspendLayout();
            this.mainContainer.TopToolStripPanel.SuspendLayout();
            this.mainContainer.SuspendLayout();
            this.acceptToolStrip.SuspendLayout();
            this.mainStatusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Ribbon)).BeginInit();
            this.Ribbon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonPageDrawing)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.VeCAD)).BeginInit();
            this.editToolStrip.SuspendLayout();
            this.drawToolStrip.SuspendLayout();
            this.smallMenuStrip.SuspendLayout();
            this.objectPropertiesToolStrip.SuspendLayout();
            this.dimensionToolStrip.SuspendLayout();
            this.snapToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenuStripLarge
            // 
            this.mainMenuStripLarge.AllowMerge = false;
            this.mainMenuStripLarge.Dock = System.Windows.Forms.DockStyle.None;
            this.mainMenuStripLarge.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.formatToolStripMenuItem,
            this.drawToolStripMenuItem,
            this.dimensionToolStripMenuItem,
            this.insertToolStripMenuItem,
            this.selectToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.mainMenuStripLarge.Location = new System.Drawing.Point(0, 0);
            this.mainMenuStripLarge.Name = "mainMenuStripLarge";
            this.mainMenuStripLarge.Size = new System.Drawing.Size(1147, 24);
            this.mainMenuStripLarge.TabIndex = 11;
            this.mainMenuStripLarge.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.recentToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.toolStripSeparator9,
            this.printerSetupToolStripMenuItem,
            this.printerPreviewToolStripMenuItem,
            this.printToolStripMenuItem,
            this.toolStripSeparator10,
            this.acceptPartToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Image = global::ArtCad.Properties.Resources.New;
            this.newToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.newToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.newToolStripMenuItem.Text = "&New";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Image = global::ArtCad.Properties.Resources.Open;
            this.openToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.openToolStripMenuItem.Text = "&Open";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // recentToolStripMenuItem
            // 
            this.recentToolStripMenuItem.Image = global::ArtCad.Properties.Resources.OpenRecent;
            this.recentToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.recentToolStripMenuItem.Name = "recentToolStripMenuItem";
            this.recentToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.recentToolStripMenuItem.Text = "&Recent...";
            this.recentToolStripMenuItem.Click += new System.EventHandler(this.recentToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Image = global::ArtCad.Properties.Resources.Save;
            this.saveToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.saveAsToolStripMenuItem.Text = "Save &As...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(150, 6);
            // 
            // printerSetupToolStripMenuItem
            // 
            this.printerSetupToolStripMenuItem.Name = "printerSetupToolStripMenuItem";
            this.printerSetupToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.printerSetupToolStripMenuItem.Text = "Printer Setup...";
            this.printerSetupToolStripMenuItem.Click += new System.EventHandler(this.printerSetupToolStripMenuItem_Click);
            // 
            // printerPreviewToolStripMenuItem
            // 
            this.printerPreviewToolStripMenuItem.Image = global::ArtCad.Properties.Resources.PrintPreview;
            this.printerPreviewToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printerPreviewToolStripMenuItem.Name = "printerPreviewToolStripMenuItem";
            this.printerPreviewToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.printerPreviewToolStripMenuItem.Text = "Printer Preview";
            this.printerPreviewToolStripMenuItem.Click += new System.EventHandler(this.printerPreviewToolStripMenuItem_Click);
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Image = global::ArtCad.Properties.Resources.Print;
            this.printToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.printToolStripMenuItem.Text = "Print...";
            this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(150, 6);
            // 
            // acceptPartToolStripMenuItem
            // 
            this.acceptPartToolStripMenuItem.Name = "acceptPartToolStripMenuItem";
            this.acceptPartToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.acceptPartToolStripMenuItem.Text = "Accept &Parts";
            this.acceptPartToolStripMenuItem.ToolTipText = "Accept Parts and Exit ArtCad";
            this.acceptPartToolStripMenuItem.Click += new System.EventHandler(this.acceptToolStripButton_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.ToolTipText = "Exit ArtCad";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripButton_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.undoToolStripMenuItem,
            this.redoToolStripMenuItem,
            this.toolStripSeparator11,
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.toolStripSeparator12,
            this.propertiesToolStripMenuItem,
            this.attributesToolStripMenuItem,
            this.toolStripSeparator13,
            this.copyObjectToolStripMenuItem,
            this.eraseToolStripMenuItem,
            this.toolStripSeparator14,
            this.moveToolStripMenuItem,
            this.rotateToolStripMenuItem,
            this.scaleToolStripMenuItem,
            this.mirrorToolStripMenuItem,
            this.explodeToolStripMenuItem,
            this.joinToolStripMenuItem,
            this.trimToolStripMenuItem,
            this.extentToolStripMenuItem,
            this.filletToolStripMenuItem});
            this.editToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.editToolStripMenuItem.Text = "&Edit";
            // 
            // undoToolStripMenuItem
            // 
            this.undoToolStripMenuItem.Image = global::ArtCad.Properties.Resources.Undo;
            this.undoToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
            this.undoToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z)));
            this.undoToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.undoToolStripMenuItem.Text = "&Undo";
            this.undoToolStripMenuItem.Click += new System.EventHandler(this.undoToolStripMenuItem_Click);
            // 
            // redoToolStripMenuItem
            // 
            this.redoToolStripMenuItem.Image = global::ArtCad.Properties.Resources.Redo;
            this.redoToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.redoToolStripMenuItem.Name = "redoToolStripMenuItem";
            this.redoToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y)));
            this.redoToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.redoToolStripMenuItem.Text = "&Redo";
            this.redoToolStripMenuItem.Click += new System.EventHandler(this.redoToolStripMenuItem_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(149, 6);
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem.Image = global::ArtCad.Properties.Resources.Cut;
            this.cutToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            this.cutToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.cutToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.cutToolStripMenuItem.Text = "Cu&t";
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = global::ArtCad.Properties.Resources.Copy;
            this.copyToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.copyToolStripMenuItem.Text = "&Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Image = global::ArtCad.Properties.Resources.Paste;
            this.pasteToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.pasteToolStripMenuItem.Text = "&Paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(149, 6);
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Image = global::ArtCad.Properties.Resources.EditProperties;
            this.propertiesToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.propertiesToolStripMenuItem.Text = "Properties...";
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // attributesToolStripMenuItem
            // 
            this.attributesToolStripMenuItem.Name = "attributesToolStripMenuItem";
            this.attributesToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.attributesToolStripMenuItem.Text = "Attributes...";
            this.attributesToolStripMenuItem.Click += new System.EventHandler(this.attributesToolStripMenuItem_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(149, 6);
            // 
            // copyObjectToolStripMenuItem
            // 
            this.copyObjectToolStripMenuItem.Image = global::ArtCad.Properties.Resources.EditCopy;
            this.copyObjectToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.copyObjectToolStripMenuItem.Name = "copyObjectToolStripMenuItem";
            this.copyObjectToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.copyObjectToolStripMenuItem.Text = "Copy";
            this.copyObjectToolStripMenuItem.Click += new System.EventHandler(this.copyObjectToolStripMenuItem_Click);
            // 
            // eraseToolStripMenuItem
            // 
            this.eraseToolStripMenuItem.Image = global::ArtCad.Properties.Resources.EditErase;
            this.eraseToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.eraseToolStripMenuItem.Name = "eraseToolStripMenuItem";
            this.eraseToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.eraseToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.eraseToolStripMenuItem.Text = "Erase";
            this.eraseToolStripMenuItem.Click += new System.EventHandler(this.eraseToolStripMenuItem_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(149, 6);
            // 
            // moveToolStripMenuItem
            // 
            this.moveToolStripMenuItem.Image = global::ArtCad.Properties.Resources.EditMove;
            this.moveToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.moveToolStripMenuItem.Name = "moveToolStripMenuItem";
            this.moveToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.moveToolStripMenuItem.Text = "Move";
            this.moveToolStripMenuItem.Click += new System.EventHandler(this.moveToolStripMenuItem_Click);
            // 
            // rotateToolStripMenuItem
            // 
            this.rotateToolStripMenuItem.Image = global::ArtCad.Properties.Resources.EditRotate;
            this.rotateToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.rotateToolStripMenuItem.Name = "rotateToolStripMenuItem";
            this.rotateToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.rotateToolStripMenuItem.Text = "Rotate";
            this.rotateToolStripMenuItem.Click += new System.EventHandler(this.rotateToolStripMenuItem_Click);
            // 
            // scaleToolStripMenuItem
            // 
            this.scaleToolStripMenuItem.Image = global::ArtCad.Properties.Resources.EditScale;
            this.scaleToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.scaleToolStripMenuItem.Name = "scaleToolStripMenuItem";
            this.scaleToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.scaleToolStripMenuItem.Text = "Scale";
            this.scaleToolStripMenuItem.Click += new System.EventHandler(this.scaleToolStripMenuItem_Click);
            // 
            // mirrorToolStripMenuItem
            // 
            this.mirrorToolStripMenuItem.Image = global::ArtCad.Properties.Resources.EditMirror;
            this.mirrorToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mirrorToolStripMenuItem.Name = "mirrorToolStripMenuItem";
            this.mirrorToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.mirrorToolStripMenuItem.Text = "Mirror";
            this.mirrorToolStripMenuItem.Click += new System.EventHandler(this.mirrorToolStripMenuItem_Click);
            // 
            // explodeToolStripMenuItem
            // 
            this.explodeToolStripMenuItem.Image = global::ArtCad.Properties.Resources.EditExplode;
            this.explodeToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.explodeToolStripMenuItem.Name = "explodeToolStripMenuItem";
            this.explodeToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.explodeToolStripMenuItem.Text = "Explode";
            this.explodeToolStripMenuItem.Click += new System.EventHandler(this.explodeToolStripMenuItem_Click);
            // 
            // joinToolStripMenuItem
            // 
            this.joinToolStripMenuItem.Image = global::ArtCad.Properties.Resources.EditJoin;
            this.joinToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.joinToolStripMenuItem.Name = "joinToolStripMenuItem";
            this.joinToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.joinToolStripMenuItem.Text = "Join";
            this.joinToolStripMenuItem.Click += new System.EventHandler(this.joinToolStripMenuItem_Click);
            // 
            // trimToolStripMenuItem
            // 
            this.trimToolStripMenuItem.Image = global::ArtCad.Properties.Resources.EditTrim;
            this.trimToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.trimToolStripMenuItem.Name = "trimToolStripMenuItem";
            this.trimToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.trimToolStripMenuItem.Text = "Trim";
            this.trimToolStripMenuItem.Click += new System.EventHandler(this.trimToolStripMenuItem_Click);
            // 
            // extentToolStripMenuItem
            // 
            this.extentToolStripMenuItem.Image = global::ArtCad.Properties.Resources.EditExtend;
            this.extentToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.extentToolStripMenuItem.Name = "extentToolStripMenuItem";
            this.extentToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.extentToolStripMenuItem.Text = "Extend";
            this.extentToolStripMenuItem.Click += new System.EventHandler(this.extentToolStripMenuItem_Click);
            // 
            // filletToolStripMenuItem
            // 
            this.filletToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.filletToolStripMenuItem.Name = "filletToolStripMenuItem";
            this.filletToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.filletToolStripMenuItem.Text = "Fillet";
            this.filletToolStripMenuItem.Click += new System.EventHandler(this.filletToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.zoomRealtimeToolStripMenuItem,
            this.zoomPreviousToolStripMenuItem,
            this.zoomWindowToolStripMenuItem,
            this.zoomExtentsToolStripMenuItem,
            this.zoomInToolStripMenuItem,
            this.zoomOutToolStripMenuItem,
            this.zoomSelectedObjectsToolStripMenuItem,
            this.toolStripSeparator15,
            this.panRealtimeToolStripMenuItem,
            this.panPointToolStripMenuItem,
            this.toolStripSeparator16,
            this.dViewsToolStripMenuItem,
            this.toolStripSeparator17,
            this.onlyCurrentLayerToolStripMenuItem,
            this.toolStripSeparator18,
            this.toolbarsToolStripMenuItem,
            this.magnifierToolStripMenuItem,
            this.navigatoraerialViewToolStripMenuItem,
            this.selectPageToolStripMenuItem});
            this.viewToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.viewToolStripMenuItem.Text = "&View";
            // 
            // zoomRealtimeToolStripMenuItem
            // 
            this.zoomRealtimeToolStripMenuItem.Image = global::ArtCad.Properties.Resources.ZoomRealtime;
            this.zoomRealtimeToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.zoomRealtimeToolStripMenuItem.Name = "zoomRealtimeToolStripMenuItem";
            this.zoomRealtimeToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.zoomRealtimeToolStripMenuItem.Text = "Zoom Realtime";
            this.zoomRealtimeToolStripMenuItem.Click += new System.EventHandler(this.zoomRealtimeToolStripMenuItem_Click);
            // 
            // zoomPreviousToolStripMenuItem
            // 
            this.zoomPreviousToolStripMenuItem.Image = global::ArtCad.Properties.Resources.ZoomPrevious;
            this.zoomPreviousToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.zoomPreviousToolStripMenuItem.Name = "zoomPreviousToolStripMenuItem";
            this.zoomPreviousToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.zoomPreviousToolStripMenuItem.Text = "Zoom Previous";
            this.zoomPreviousToolStripMenuItem.Click += new System.EventHandler(this.zoomPreviousToolStripMenuItem_Click);
            // 
            // zoomWindowToolStripMenuItem
            // 
            this.zoomWindowToolStripMenuItem.Image = global::ArtCad.Properties.Resources.ZoomWindow;
            this.zoomWindowToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.zoomWindowToolStripMenuItem.Name = "zoomWindowToolStripMenuItem";
            this.zoomWindowToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.W)));
            this.zoomWindowToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.zoomWindowToolStripMenuItem.Text = "Zoom Window";
            this.zoomWindowToolStripMenuItem.Click += new System.EventHandler(this.zoomWindowToolStripMenuItem_Click);
            // 
            // zoomExtentsToolStripMenuItem
            // 
            this.zoomExtentsToolStripMenuItem.Image = global::ArtCad.Properties.Resources.ZoomExtents;
            this.zoomExtentsToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.zoomExtentsToolStripMenuItem.Name = "zoomExtentsToolStripMenuItem";
            this.zoomExtentsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
            this.zoomExtentsToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.zoomExtentsToolStripMenuItem.Text = "Zoom Extents";
            this.zoomExtentsToolStripMenuItem.Click += new System.EventHandler(this.zoomExtentsToolStripMenuItem_Click);
            // 
            // zoomInToolStripMenuItem
            // 
            this.zoomInToolStripMenuItem.Name = "zoomInToolStripMenuItem";
            this.zoomInToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.zoomInToolStripMenuItem.Text = "Zoom In";
            this.zoomInToolStripMenuItem.Click += new System.EventHandler(this.zoomInToolStripMenuItem_Click);
            // 
            // zoomOutToolStripMenuItem
            // 
            this.zoomOutToolStripMenuItem.Name = "zoomOutToolStripMenuItem";
            this.zoomOutToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.zoomOutToolStripMenuItem.Text = "Zoom Out";
            this.zoomOutToolStripMenuItem.Click += new System.EventHandler(this.zoomOutToolStripMenuItem_Click);
            // 
            // zoomSelectedObjectsToolStripMenuItem
            // 
            this.zoomSelectedObjectsToolStripMenuItem.Name = "zoomSelectedObjectsToolStripMenuItem";
            this.zoomSelectedObjectsToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.zoomSelectedObjectsToolStripMenuItem.Text = "Zoom Selected Objects";
            this.zoomSelectedObjectsToolStripMenuItem.Click += new System.EventHandler(this.zoomSelectedObjectsToolStripMenuItem_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            this.toolStripSeparator15.Size = new System.Drawing.Size(195, 6);
            // 
            // panRealtimeToolStripMenuItem
            // 
            this.panRealtimeToolStripMenuItem.Image = global::ArtCad.Properties.Resources.PanRealtime;
            this.panRealtimeToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.panRealtimeToolStripMenuItem.Name = "panRealtimeToolStripMenuItem";
            this.panRealtimeToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.panRealtimeToolStripMenuItem.Text = "Pan Realtime";
            this.panRealtimeToolStripMenuItem.Click += new System.EventHandler(this.panRealtimeToolStripMenuItem_Click);
            // 
            // panPointToolStripMenuItem
            // 
            this.panPointToolStripMenuItem.Name = "panPointToolStripMenuItem";
            this.panPointToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.panPointToolStripMenuItem.Text = "Pan Point";
            this.panPointToolStripMenuItem.Click += new System.EventHandler(this.panPointToolStripMenuItem_Click);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            this.toolStripSeparator16.Size = new System.Drawing.Size(195, 6);
            // 
            // dViewsToolStripMenuItem
            // 
            this.dViewsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.topPToolStripMenuItem,
            this.bottomToolStripMenuItem,
            this.leftToolStripMenuItem,
            this.rightToolStripMenuItem,
            this.frontToolStripMenuItem,
            this.backToolStripMenuItem,
            this.toolStripSeparator29,
            this.sWIsometricToolStripMenuItem,
            this.sEIsometricToolStripMenuItem,
            this.nWIsometricToolStripMenuItem,
            this.nEIsometricToolStripMenuItem,
            this.toolStripSeparator30,
            this.viewpointPresetsToolStripMenuItem});
            this.dViewsToolStripMenuItem.Name = "dViewsToolStripMenuItem";
            this.dViewsToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.dViewsToolStripMenuItem.Text = "3D Views";
            // 
            // topPToolStripMenuItem
            // 
            this.topPToolStripMenuItem.Name = "topPToolStripMenuItem";
            this.topPToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.topPToolStripMenuItem.Text = "Top (Plan View)";
            this.topPToolStripMenuItem.Click += new System.EventHandler(this.topPToolStripMenuItem_Click);
            // 
            // bottomToolStripMenuItem
            // 
            this.bottomToolStripMenuItem.Name = "bottomToolStripMenuItem";
            this.bottomToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.bottomToolStripMenuItem.Text = "Bottom";
            this.bottomToolStripMenuItem.Click += new System.EventHandler(this.bottomToolStripMenuItem_Click);
            // 
            // leftToolStripMenuItem
            // 
            this.leftToolStripMenuItem.Name = "leftToolStripMenuItem";
            this.leftToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.leftToolStripMenuItem.Text = "Left";
            this.leftToolStripMenuItem.Click += new System.EventHandler(this.leftToolStripMenuItem_Click);
            // 
            // rightToolStripMenuItem
            // 
            this.rightToolStripMenuItem.Name = "rightToolStripMenuItem";
            this.rightToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.rightToolStripMenuItem.Text = "Right";
            this.rightToolStripMenuItem.Click += new System.EventHandler(this.rightToolStripMenuItem_Click);
            // 
            // frontToolStripMenuItem
            // 
            this.frontToolStripMenuItem.Name = "frontToolStripMenuItem";
            this.frontToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.frontToolStripMenuItem.Text = "Front";
            this.frontToolStripMenuItem.Click += new System.EventHandler(this.frontToolStripMenuItem_Click);
            // 
            // backToolStripMenuItem
            // 
            this.backToolStripMenuItem.Name = "backToolStripMenuItem";
            this.backToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.backToolStripMenuItem.Text = "Back";
            this.backToolStripMenuItem.Click += new System.EventHandler(this.backToolStripMenuItem_Click);
            // 
            // toolStripSeparator29
            // 
            this.toolStripSeparator29.Name = "toolStripSeparator29";
            this.toolStripSeparator29.Size = new System.Drawing.Size(173, 6);
            // 
            // sWIsometricToolStripMenuItem
            // 
            this.sWIsometricToolStripMenuItem.Name = "sWIsometricToolStripMenuItem";
            this.sWIsometricToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.sWIsometricToolStripMenuItem.Text = "SW Isometric";
            this.sWIsometricToolStripMenuItem.Click += new System.EventHandler(this.sWIsometricToolStripMenuItem_Click);
            // 
            // sEIsometricToolStripMenuItem
            // 
            this.sEIsometricToolStripMenuItem.Name = "sEIsometricToolStripMenuItem";
            this.sEIsometricToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.sEIsometricToolStripMenuItem.Text = "SE Isometric";
            this.sEIsometricToolStripMenuItem.Click += new System.EventHandler(this.sEIsometricToolStripMenuItem_Click);
            // 
            // nWIsometricToolStripMenuItem
            // 
            this.nWIsometricToolStripMenuItem.Name = "nWIsometricToolStripMenuItem";
            this.nWIsometricToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.nWIsometricToolStripMenuItem.Text = "NW Isometric";
            this.nWIsometricToolStripMenuItem.Click += new System.EventHandler(this.nWIsometricToolStripMenuItem_Click);
            // 
            // nEIsometricToolStripMenuItem
            // 
            this.nEIsometricToolStripMenuItem.Name = "nEIsometricToolStripMenuItem";
            this.nEIsometricToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.nEIsometricToolStripMenuItem.Text = "NE Isometric";
            this.nEIsometricToolStripMenuItem.Click += new System.EventHandler(this.nEIsometricToolStripMenuItem_Click);
            // 
            // toolStripSeparator30
            // 
            this.toolStripSeparator30.Name = "toolStripSeparator30";
            this.toolStripSeparator30.Size = new System.Drawing.Size(173, 6);
            // 
            // viewpointPresetsToolStripMenuItem
            // 
            this.viewpointPresetsToolStripMenuItem.Name = "viewpointPresetsToolStripMenuItem";
            this.viewpointPresetsToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.viewpointPresetsToolStripMenuItem.Text = "Viewpoint Presets...";
            this.viewpointPresetsToolStripMenuItem.Click += new System.EventHandler(this.viewpointPresetsToolStripMenuItem_Click);
            // 
            // toolStripSeparator17
            // 
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            this.toolStripSeparator17.Size = new System.Drawing.Size(195, 6);
            // 
            // onlyCurrentLayerToolStripMenuItem
            // 
            this.onlyCurrentLayerToolStripMenuItem.Name = "onlyCurrentLayerToolStripMenuItem";
            this.onlyCurrentLayerToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.onlyCurrentLayerToolStripMenuItem.Text = "Only current layer";
            this.onlyCurrentLayerToolStripMenuItem.Click += new System.EventHandler(this.onlyCurrentLayerToolStripMenuItem_Click);
            // 
            // toolStripSeparator18
            // 
            this.toolStripSeparator18.Name = "toolStripSeparator18";
            this.toolStripSeparator18.Size = new System.Drawing.Size(195, 6);
            // 
            // toolbarsToolStripMenuItem
            // 
            this.toolbarsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.standardToolStripMenuItem,
            this.objectPropertiesToolStripMenuItem,
            this.drawtbToolStripMenuItem,
            this.modifyToolStripMenuItem,
            this.commandLineToolStripMenuItem,
            this.objectSnaptbToolStripMenuItem,
            this.dimensionStyleToolStripMenuItem});
            this.toolbarsToolStripMenuItem.Name = "toolbarsToolStripMenuItem";
            this.toolbarsToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.toolbarsToolStripMenuItem.Text = "Toolbars";
            // 
            // standardToolStripMenuItem
            // 
            this.standardToolStripMenuItem.Checked = true;
            this.standardToolStripMenuItem.CheckOnClick = true;
            this.standardToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.standardToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.standardToolStripMenuItem.Name = "standardToolStripMenuItem";
            this.standardToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.standardToolStripMenuItem.Text = "Standard";
            this.standardToolStripMenuItem.CheckedChanged += new System.EventHandler(this.standardToolStripMenuItem_CheckedChanged);
            // 
            // objectPropertiesToolStripMenuItem
            // 
            this.objectPropertiesToolStripMenuItem.Checked = true;
            this.objectPropertiesToolStripMenuItem.CheckOnClick = true;
            this.objectPropertiesToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.objectPropertiesToolStripMenuItem.Name = "objectPropertiesToolStripMenuItem";
            this.objectPropertiesToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.objectPropertiesToolStripMenuItem.Text = "Object Properties";
            this.objectPropertiesToolStripMenuItem.CheckedChanged += new System.EventHandler(this.objectPropertiesToolStripMenuItem_CheckedChanged);
            // 
            // drawtbToolStripMenuItem
            // 
            this.drawtbToolStripMenuItem.Checked = true;
            this.drawtbToolStripMenuItem.CheckOnClick = true;
            this.drawtbToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.drawtbToolStripMenuItem.Name = "drawtbToolStripMenuItem";
            this.drawtbToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.drawtbToolStripMenuItem.Text = "Draw";
            this.drawtbToolStripMenuItem.CheckedChanged += new System.EventHandler(this.drawtbToolStripMenuItem_CheckedChanged);
            // 
            // modifyToolStripMenuItem
            // 
            this.modifyToolStripMenuItem.Checked = true;
            this.modifyToolStripMenuItem.CheckOnClick = true;
            this.modifyToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.modifyToolStripMenuItem.Name = "modifyToolStripMenuItem";
            this.modifyToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.modifyToolStripMenuItem.Text = "Modify";
            this.modifyToolStripMenuItem.CheckedChanged += new System.EventHandler(this.modifyToolStripMenuItem_CheckedChanged);
            // 
            // commandLineToolStripMenuItem
            // 
            this.commandLineToolStripMenuItem.Checked = true;
            this.commandLineToolStripMenuItem.CheckOnClick = true;
            this.commandLineToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.commandLineToolStripMenuItem.Name = "commandLineToolStripMenuItem";
            this.commandLineToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.commandLineToolStripMenuItem.Text = "Command Line";
            this.commandLineToolStripMenuItem.CheckedChanged += new System.EventHandler(this.commandLineToolStripMenuItem_CheckedChanged);
            // 
            // objectSnaptbToolStripMenuItem
            // 
            this.objectSnaptbToolStripMenuItem.Checked = true;
            this.objectSnaptbToolStripMenuItem.CheckOnClick = true;
            this.objectSnaptbToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.objectSnaptbToolStripMenuItem.Name = "objectSnaptbToolStripMenuItem";
            this.objectSnaptbToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.objectSnaptbToolStripMenuItem.Text = "Object Snap";
            this.objectSnaptbToolStripMenuItem.CheckedChanged += new System.EventHandler(this.objectSnaptbToolStripMenuItem_CheckedChanged);
            // 
            // dimensionStyleToolStripMenuItem
            // 
            this.dimensionStyleToolStripMenuItem.Checked = true;
            this.dimensionStyleToolStripMenuItem.CheckOnClick = true;
            this.dimensionStyleToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.dimensionStyleToolStripMenuItem.Name = "dimensionStyleToolStripMenuItem";
            this.dimensionStyleToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.dimensionStyleToolStripMenuItem.Text = "Dimension Style";
            this.dimensionStyleToolStripMenuItem.CheckedChanged += new System.EventHandler(this.dimensionToolStripMenuItem_CheckedChanged);
            // 
            // magnifierToolStripMenuItem
            // 
            this.magnifierToolStripMenuItem.CheckOnClick = true;
            this.magnifierToolStripMenuItem.Image = global::ArtCad.Properties.Resources.Magnifier;
            this.magnifierToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.magnifierToolStripMenuItem.Name = "magnifierToolStripMenuItem";
            this.magnifierToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.magnifierToolStripMenuItem.Text = "Magnifier";
            this.magnifierToolStripMenuItem.Click += new System.EventHandler(this.magnifierToolStripMenuItem_Click);
            // 
            // navigatoraerialViewToolStripMenuItem
            // 
            this.navigatoraerialViewToolStripMenuItem.Name = "navigatoraerialViewToolStripMenuItem";
            this.navigatoraerialViewToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.navigatoraerialViewToolStripMenuItem.Text = "Navigator (aerial view)";
            this.navigatoraerialViewToolStripMenuItem.Click += new System.EventHandler(this.navigatoraerialViewToolStripMenuItem_Click);
            // 
            // selectPageToolStripMenuItem
            // 
            this.selectPageToolStripMenuItem.Name = "selectPageToolStripMenuItem";
            this.selectPageToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.selectPageToolStripMenuItem.Text = "Select Page...";
            this.selectPageToolStripMenuItem.Click += new System.EventHandler(this.selectPageToolStripMenuItem_Click);
            // 
            // formatToolStripMenuItem
            // 
            this.formatToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.layersToolStripMenuItem,
            this.layersOrderToolStripMenuItem,
            this.colorsToolStripMenuItem,
            this.lineTypesToolStripMenuItem,
            this.lineWeightsToolStripMenuItem,
            this.toolStripSeparator19,
            this.textStylesToolStripMenuItem,
            this.dimensionStylesToolStripMenuItem,
            this.pointStylesToolStripMenuItem,
            this.multilineStylesToolStripMenuItem,
            this.toolStripSeparator20,
            this.blocksToolStripMenuItem,
            this.attributeManagerToolStripMenuItem,
            this.xrefManagerToolStripMenuItem,
            this.imageManagerToolStripMenuItem,
            this.pagesToolStripMenuItem});
            this.formatToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.formatToolStripMenuItem.Name = "formatToolStripMenuItem";
            this.formatToolStripMenuItem.Size = new System.Drawing.Size(57, 20);
            this.formatToolStripMenuItem.Text = "&Format";
            // 
            // layersToolStripMenuItem
            // 
            this.layersToolStripMenuItem.Image = global::ArtCad.Properties.Resources.Layers;
            this.layersToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.layersToolStripMenuItem.Name = "layersToolStripMenuItem";
            this.layersToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.layersToolStripMenuItem.Text = "Layers...";
            this.layersToolStripMenuItem.Click += new System.EventHandler(this.layersToolStripMenuItem_Click);
            // 
            // layersOrderToolStripMenuItem
            // 
            this.layersOrderToolStripMenuItem.Image = global::ArtCad.Properties.Resources.LayersOrder;
            this.layersOrderToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.layersOrderToolStripMenuItem.Name = "layersOrderToolStripMenuItem";
            this.layersOrderToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.layersOrderToolStripMenuItem.Text = "Layers Order...";
            this.layersOrderToolStripMenuItem.Click += new System.EventHandler(this.layersOrderToolStripMenuItem_Click);
            // 
            // colorsToolStripMenuItem
            // 
            this.colorsToolStripMenuItem.Name = "colorsToolStripMenuItem";
            this.colorsToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.colorsToolStripMenuItem.Text = "Colors...";
            this.colorsToolStripMenuItem.Click += new System.EventHandler(this.colorsToolStripMenuItem_Click);
            // 
            // lineTypesToolStripMenuItem
            // 
            this.lineTypesToolStripMenuItem.Image = global::ArtCad.Properties.Resources.LineType;
            this.lineTypesToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.lineTypesToolStripMenuItem.Name = "lineTypesToolStripMenuItem";
            this.lineTypesToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.lineTypesToolStripMenuItem.Text = "Line Types...";
            this.lineTypesToolStripMenuItem.Click += new System.EventHandler(this.lineTypesToolStripMenuItem_Click);
            // 
            // lineWeightsToolStripMenuItem
            // 
            this.lineWeightsToolStripMenuItem.Image = global::ArtCad.Properties.Resources.LineWeight;
            this.lineWeightsToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.lineWeightsToolStripMenuItem.Name = "lineWeightsToolStripMenuItem";
            this.lineWeightsToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.lineWeightsToolStripMenuItem.Text = "Line Weights...";
            this.lineWeightsToolStripMenuItem.Click += new System.EventHandler(this.lineWeightsToolStripMenuItem_Click);
            // 
            // toolStripSeparator19
            // 
            this.toolStripSeparator19.Name = "toolStripSeparator19";
            this.toolStripSeparator19.Size = new System.Drawing.Size(177, 6);
            // 
            // textStylesToolStripMenuItem
            // 
            this.textStylesToolStripMenuItem.Name = "textStylesToolStripMenuItem";
            this.textStylesToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.textStylesToolStripMenuItem.Text = "Text Styles...";
            this.textStylesToolStripMenuItem.Click += new System.EventHandler(this.textStylesToolStripMenuItem_Click);
            // 
            // dimensionStylesToolStripMenuItem
            // 
            this.dimensionStylesToolStripMenuItem.Image = global::ArtCad.Properties.Resources.DimensionStyles;
            this.dimensionStylesToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.dimensionStylesToolStripMenuItem.Name = "dimensionStylesToolStripMenuItem";
            this.dimensionStylesToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.dimensionStylesToolStripMenuItem.Text = "Dimension Styles...";
            this.dimensionStylesToolStripMenuItem.Click += new System.EventHandler(this.dimensionStylesToolStripMenuItem_Click);
            // 
            // pointStylesToolStripMenuItem
            // 
            this.pointStylesToolStripMenuItem.Name = "pointStylesToolStripMenuItem";
            this.pointStylesToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.pointStylesToolStripMenuItem.Text = "Point Styles...";
            this.pointStylesToolStripMenuItem.Click += new System.EventHandler(this.pointStylesToolStripMenuItem_Click);
            // 
            // multilineStylesToolStripMenuItem
            // 
            this.multilineStylesToolStripMenuItem.Name = "multilineStylesToolStripMenuItem";
            this.multilineStylesToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.multilineStylesToolStripMenuItem.Text = "Multiline Styles...";
            this.multilineStylesToolStripMenuItem.Visible = false;
            this.multilineStylesToolStripMenuItem.Click += new System.EventHandler(this.multilineStylesToolStripMenuItem_Click);
            // 
            // toolStripSeparator20
            // 
            this.toolStripSeparator20.Name = "toolStripSeparator20";
            this.toolStripSeparator20.Size = new System.Drawing.Size(177, 6);
            // 
            // blocksToolStripMenuItem
            // 
            this.blocksToolStripMenuItem.Name = "blocksToolStripMenuItem";
            this.blocksToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.blocksToolStripMenuItem.Text = "Blocks...";
            this.blocksToolStripMenuItem.Click += new System.EventHandler(this.blocksToolStripMenuItem_Click);
            // 
            // attributeManagerToolStripMenuItem
            // 
            this.attributeManagerToolStripMenuItem.Name = "attributeManagerToolStripMenuItem";
            this.attributeManagerToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.attributeManagerToolStripMenuItem.Text = "Attribute Manager...";
            this.attributeManagerToolStripMenuItem.Click += new System.EventHandler(this.attributeManagerToolStripMenuItem_Click);
            // 
            // xrefManagerToolStripMenuItem
            // 
            this.xrefManagerToolStripMenuItem.Name = "xrefManagerToolStripMenuItem";
            this.xrefManagerToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.xrefManagerToolStripMenuItem.Text = "Xref Manager...";
            this.xrefManagerToolStripMenuItem.Click += new System.EventHandler(this.xrefManagerToolStripMenuItem_Click);
            // 
            // imageManagerToolStripMenuItem
            // 
            this.imageManagerToolStripMenuItem.Name = "imageManagerToolStripMenuItem";
            this.imageManagerToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.imageManagerToolStripMenuItem.Text = "Image Manager...";
            this.imageManagerToolStripMenuItem.Click += new System.EventHandler(this.imageManagerToolStripMenuItem_Click);
            // 
            // pagesToolStripMenuItem
            // 
            this.pagesToolStripMenuItem.Name = "pagesToolStripMenuItem";
            this.pagesToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.pagesToolStripMenuItem.Text = "Pages...";
            this.pagesToolStripMenuItem.Click += new System.EventHandler(this.pagesToolStripMenuItem_Click);
            // 
            // drawToolStripMenuItem
            // 
            this.drawToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lineToolStripMenuItem,
            this.rayToolStripMenuItem,
            this.constructionLineToolStripMenuItem,
            this.multilineToolStripMenuItem,
            this.toolStripSeparator21,
            this.polylineToolStripMenuItem,
            this.polygonToolStripMenuItem,
            this.rectangleToolStripMenuItem,
            this.toolStripSeparator22,
            this.arcToolStripMenuItem,
            this.circleToolStripMenuItem,
            this.splineToolStripMenuItem,
            this.ellipseToolStripMenuItem,
            this.toolStripSeparator23,
            this.pointToolStripMenuItem,
            this.textToolStripMenuItem,
            this.hatchToolStripMenuItem,
            this.toolStripSeparator24,
            this.createBlockToolStripMenuItem,
            this.insertBlockToolStripMenuItem,
            this.defineAttributesToolStripMenuItem});
            this.drawToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.drawToolStripMenuItem.Name = "drawToolStripMenuItem";
            this.drawToolStripMenuItem.Size = new System.Drawing.Size(46, 20);
            this.drawToolStripMenuItem.Text = "&Draw";
            // 
            // lineToolStripMenuItem
            // 
            this.lineToolStripMenuItem.Image = global::ArtCad.Properties.Resources.DrawLine;
            this.lineToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.lineToolStripMenuItem.Name = "lineToolStripMenuItem";
            this.lineToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.lineToolStripMenuItem.Text = "Line";
            this.lineToolStripMenuItem.Click += new System.EventHandler(this.lineToolStripMenuItem_Click);
            // 
            // rayToolStripMenuItem
            // 
            this.rayToolStripMenuItem.Image = global::ArtCad.Properties.Resources.DrawXLine;
            this.rayToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.rayToolStripMenuItem.Name = "rayToolStripMenuItem";
            this.rayToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.rayToolStripMenuItem.Text = "Ray";
            this.rayToolStripMenuItem.Click += new System.EventHandler(this.rayToolStripMenuItem_Click);
            // 
            // constructionLineToolStripMenuItem
            // 
            this.constructionLineToolStripMenuItem.Name = "constructionLineToolStripMenuItem";
            this.constructionLineToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.constructionLineToolStripMenuItem.Text = "Construction Line";
            this.constructionLineToolStripMenuItem.Click += new System.EventHandler(this.constructionLineToolStripMenuItem_Click);
            // 
            // multilineToolStripMenuItem
            // 
            this.multilineToolStripMenuItem.Image = global::ArtCad.Properties.Resources.DrawMLine;
            this.multilineToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.multilineToolStripMenuItem.Name = "multilineToolStripMenuItem";
            this.multilineToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.multilineToolStripMenuItem.Text = "Multiline";
            this.multilineToolStripMenuItem.Click += new System.EventHandler(this.multilineToolStripMenuItem_Click);
            // 
            // toolStripSeparator21
            // 
            this.toolStripSeparator21.Name = "toolStripSeparator21";
            this.toolStripSeparator21.Size = new System.Drawing.Size(169, 6);
            // 
            // polylineToolStripMenuItem
            // 
            this.polylineToolStripMenuItem.Image = global::ArtCad.Properties.Resources.DrawPolyline;
            this.polylineToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.polylineToolStripMenuItem.Name = "polylineToolStripMenuItem";
            this.polylineToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.polylineToolStripMenuItem.Text = "Polyline";
            this.polylineToolStripMenuItem.Click += new System.EventHandler(this.polylineToolStripMenuItem_Click);
            // 
            // polygonToolStripMenuItem
            // 
            this.polygonToolStripMenuItem.Image = global::ArtCad.Properties.Resources.DrawPolygon;
            this.polygonToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.polygonToolStripMenuItem.Name = "polygonToolStripMenuItem";
            this.polygonToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.polygonToolStripMenuItem.Text = "Polygon";
            this.polygonToolStripMenuItem.Click += new System.EventHandler(this.polygonToolStripMenuItem_Click);
            // 
            // rectangleToolStripMenuItem
            // 
            this.rectangleToolStripMenuItem.Image = global::ArtCad.Properties.Resources.DrawRect;
            this.rectangleToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.rectangleToolStripMenuItem.Name = "rectangleToolStripMenuItem";
            this.rectangleToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.rectangleToolStripMenuItem.Text = "Rectangle";
            this.rectangleToolStripMenuItem.Click += new System.EventHandler(this.rectangleToolStripMenuItem_Click);
            // 
            // toolStripSeparator22
            // 
            this.toolStripSeparator22.Name = "toolStripSeparator22";
            this.toolStripSeparator22.Size = new System.Drawing.Size(169, 6);
            // 
            // arcToolStripMenuItem
            // 
            this.arcToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pointsToolStripMenuItem,
            this.toolStripSeparator25,
            this.startCenterEndToolStripMenuItem,
            this.startCenterAngleToolStripMenuItem,
            this.startCenterLengthToolStripMenuItem,
            this.toolStripSeparator26,
            this.startEndAngleToolStripMenuItem,
            this.startEndDirectionToolStripMenuItem,
            this.startEndRadiusToolStripMenuItem,
            this.toolStripSeparator27,
            this.centerStartEndToolStripMenuItem,
            this.centerStartAngleToolStripMenuItem,
            this.centerStartLengthToolStripMenuItem,
            this.toolStripSeparator28,
            this.continueToolStripMenuItem});
            this.arcToolStripMenuItem.Image = global::ArtCad.Properties.Resources.DrawArc3P;
            this.arcToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.arcToolStripMenuItem.Name = "arcToolStripMenuItem";
            this.arcToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.arcToolStripMenuItem.Text = "Arc";
            // 
            // pointsToolStripMenuItem
            // 
            this.pointsToolStripMenuItem.Name = "pointsToolStripMenuItem";
            this.pointsToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.pointsToolStripMenuItem.Text = "3 Points";
            this.pointsToolStripMenuItem.Click += new System.EventHandler(this.arc3PointsToolStripMenuItem_Click);
            // 
            // toolStripSeparator25
            // 
            this.toolStripSeparator25.Name = "toolStripSeparator25";
            this.toolStripSeparator25.Size = new System.Drawing.Size(179, 6);
            // 
            // startCenterEndToolStripMenuItem
            // 
            this.startCenterEndToolStripMenuItem.Name = "startCenterEndToolStripMenuItem";
            this.startCenterEndToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.startCenterEndToolStripMenuItem.Text = "Start, Centre, End";
            this.startCenterEndToolStripMenuItem.Click += new System.EventHandler(this.startCenterEndToolStripMenuItem_Click);
            // 
            // startCenterAngleToolStripMenuItem
            // 
            this.startCenterAngleToolStripMenuItem.Name = "startCenterAngleToolStripMenuItem";
            this.startCenterAngleToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.startCenterAngleToolStripMenuItem.Text = "Start, Centre, Angle";
            this.startCenterAngleToolStripMenuItem.Click += new System.EventHandler(this.startCenterAngleToolStripMenuItem_Click);
            // 
            // startCenterLengthToolStripMenuItem
            // 
            this.startCenterLengthToolStripMenuItem.Name = "startCenterLengthToolStripMenuItem";
            this.startCenterLengthToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.startCenterLengthToolStripMenuItem.Text = "Start, Centre, Length";
            this.startCenterLengthToolStripMenuItem.Click += new System.EventHandler(this.startCenterLengthToolStripMenuItem_Click);
            // 
            // toolStripSeparator26
            // 
            this.toolStripSeparator26.Name = "toolStripSeparator26";
            this.toolStripSeparator26.Size = new System.Drawing.Size(179, 6);
            // 
            // startEndAngleToolStripMenuItem
            // 
            this.startEndAngleToolStripMenuItem.Name = "startEndAngleToolStripMenuItem";
            this.startEndAngleToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.startEndAngleToolStripMenuItem.Text = "Start, End, Angle";
            this.startEndAngleToolStripMenuItem.Click += new System.EventHandler(this.startEndAngleToolStripMenuItem_Click);
            // 
            // startEndDirectionToolStripMenuItem
            // 
            this.startEndDirectionToolStripMenuItem.Name = "startEndDirectionToolStripMenuItem";
            this.startEndDirectionToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.startEndDirectionToolStripMenuItem.Text = "Start, End, Direction";
            this.startEndDirectionToolStripMenuItem.Click += new System.EventHandler(this.startEndDirectionToolStripMenuItem_Click);
            // 
            // startEndRadiusToolStripMenuItem
            // 
            this.startEndRadiusToolStripMenuItem.Name = "startEndRadiusToolStripMenuItem";
            this.startEndRadiusToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.startEndRadiusToolStripMenuItem.Text = "Start, End, Radius";
            this.startEndRadiusToolStripMenuItem.Click += new System.EventHandler(this.startEndRadiusToolStripMenuItem_Click);
            // 
            // toolStripSeparator27
            // 
            this.toolStripSeparator27.Name = "toolStripSeparator27";
            this.toolStripSeparator27.Size = new System.Drawing.Size(179, 6);
            // 
            // centerStartEndToolStripMenuItem
            // 
            this.centerStartEndToolStripMenuItem.Name = "centerStartEndToolStripMenuItem";
            this.centerStartEndToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.centerStartEndToolStripMenuItem.Text = "Centre, Start, End";
            this.centerStartEndToolStripMenuItem.Click += new System.EventHandler(this.centerStartEndToolStripMenuItem_Click);
            // 
            // centerStartAngleToolStripMenuItem
            // 
            this.centerStartAngleToolStripMenuItem.Name = "centerStartAngleToolStripMenuItem";
            this.centerStartAngleToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.centerStartAngleToolStripMenuItem.Text = "Centre, Start, Angle";
            this.centerStartAngleToolStripMenuItem.Click += new System.EventHandler(this.centerStartAngleToolStripMenuItem_Click);
            // 
            // centerStartLengthToolStripMenuItem
            // 
            this.centerStartLengthToolStripMenuItem.Name = "centerStartLengthToolStripMenuItem";
            this.centerStartLengthToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.centerStartLengthToolStripMenuItem.Text = "Centre, Start, Length";
            this.centerStartLengthToolStripMenuItem.Click += new System.EventHandler(this.centerStartLengthToolStripMenuItem_Click);
            // 
            // toolStripSeparator28
            // 
            this.toolStripSeparator28.Name = "toolStripSeparator28";
            this.toolStripSeparator28.Size = new System.Drawing.Size(179, 6);
            // 
            // continueToolStripMenuItem
            // 
            this.continueToolStripMenuItem.Name = "continueToolStripMenuItem";
            this.continueToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.continueToolStripMenuItem.Text = "Continue";
            this.continueToolStripMenuItem.Click += new System.EventHandler(this.continueToolStripMenuItem_Click);
            // 
            // circleToolStripMenuItem
            // 
            this.circleToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.centreRadiusToolStripMenuItem,
            this.centreDiameterToolStripMenuItem,
            this.pointsToolStripMenuItem1,
            this.pointsToolStripMenuItem2});
            this.circleToolStripMenuItem.Image = global::ArtCad.Properties.Resources.DrawCircCr;
            this.circleToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.circleToolStripMenuItem.Name = "circleToolStripMenuItem";
            this.circleToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.circleToolStripMenuItem.Text = "Circle";
            // 
            // centreRadiusToolStripMenuItem
            // 
            this.centreRadiusToolStripMenuItem.Name = "centreRadiusToolStripMenuItem";
            this.centreRadiusToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.centreRadiusToolStripMenuItem.Text = "Centre, Radius";
            this.centreRadiusToolStripMenuItem.Click += new System.EventHandler(this.centreRadiusToolStripMenuItem_Click);
            // 
            // centreDiameterToolStripMenuItem
            // 
            this.centreDiameterToolStripMenuItem.Name = "centreDiameterToolStripMenuItem";
            this.centreDiameterToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.centreDiameterToolStripMenuItem.Text = "Centre, Diameter";
            this.centreDiameterToolStripMenuItem.Click += new System.EventHandler(this.centreDiameterToolStripMenuItem_Click);
            // 
            // pointsToolStripMenuItem1
            // 
            this.pointsToolStripMenuItem1.Name = "pointsToolStripMenuItem1";
            this.pointsToolStripMenuItem1.Size = new System.Drawing.Size(163, 22);
            this.pointsToolStripMenuItem1.Text = "2 Points";
            this.pointsToolStripMenuItem1.Click += new System.EventHandler(this.pointsToolStripMenuItem1_Click);
            // 
            // pointsToolStripMenuItem2
            // 
            this.pointsToolStripMenuItem2.Name = "pointsToolStripMenuItem2";
            this.pointsToolStripMenuItem2.Size = new System.Drawing.Size(163, 22);
            this.pointsToolStripMenuItem2.Text = "3 Points";
            this.pointsToolStripMenuItem2.Click += new System.EventHandler(this.pointsToolStripMenuItem2_Click);
            // 
            // splineToolStripMenuItem
            // 
            this.splineToolStripMenuItem.Image = global::ArtCad.Properties.Resources.DrawSpline;
            this.splineToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.splineToolStripMenuItem.Name = "splineToolStripMenuItem";
            this.splineToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.splineToolStripMenuItem.Text = "Spline";
            this.splineToolStripMenuItem.Click += new System.EventHandler(this.splineToolStripMenuItem_Click);
            // 
            // ellipseToolStripMenuItem
            // 
            this.ellipseToolStripMenuItem.Image = global::ArtCad.Properties.Resources.DrawEllipse;
            this.ellipseToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ellipseToolStripMenuItem.Name = "ellipseToolStripMenuItem";
            this.ellipseToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.ellipseToolStripMenuItem.Text = "Ellipse";
            this.ellipseToolStripMenuItem.Click += new System.EventHandler(this.ellipseToolStripMenuItem_Click);
            // 
            // toolStripSeparator23
            // 
            this.toolStripSeparator23.Name = "toolStripSeparator23";
            this.toolStripSeparator23.Size = new System.Drawing.Size(169, 6);
            // 
            // pointToolStripMenuItem
            // 
            this.pointToolStripMenuItem.Image = global::ArtCad.Properties.Resources.DrawPoint;
            this.pointToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.pointToolStripMenuItem.Name = "pointToolStripMenuItem";
            this.pointToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.pointToolStripMenuItem.Text = "Point";
            this.pointToolStripMenuItem.Click += new System.EventHandler(this.pointToolStripMenuItem_Click);
            // 
            // textToolStripMenuItem
            // 
            this.textToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.multilineTextToolStripMenuItem,
            this.singleLineTextToolStripMenuItem,
            this.windowsTextToolStripMenuItem});
            this.textToolStripMenuItem.Image = global::ArtCad.Properties.Resources.DrawText;
            this.textToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.textToolStripMenuItem.Name = "textToolStripMenuItem";
            this.textToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.textToolStripMenuItem.Text = "Text";
            // 
            // multilineTextToolStripMenuItem
            // 
            this.multilineTextToolStripMenuItem.Name = "multilineTextToolStripMenuItem";
            this.multilineTextToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.multilineTextToolStripMenuItem.Text = "Multiline Text";
            this.multilineTextToolStripMenuItem.Click += new System.EventHandler(this.multilineTextToolStripMenuItem_Click);
            // 
            // singleLineTextToolStripMenuItem
            // 
            this.singleLineTextToolStripMenuItem.Name = "singleLineTextToolStripMenuItem";
            this.singleLineTextToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.singleLineTextToolStripMenuItem.Text = "Single Line Text";
            this.singleLineTextToolStripMenuItem.Click += new System.EventHandler(this.singleLineTextToolStripMenuItem_Click);
            // 
            // windowsTextToolStripMenuItem
            // 
            this.windowsTextToolStripMenuItem.Name = "windowsTextToolStripMenuItem";
            this.windowsTextToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.windowsTextToolStripMenuItem.Text = "Windows Text";
            this.windowsTextToolStripMenuItem.Click += new System.EventHandler(this.windowsTextToolStripMenuItem_Click);
            // 
            // hatchToolStripMenuItem
            // 
            this.hatchToolStripMenuItem.Image = global::ArtCad.Properties.Resources.DrawHatch;
            this.hatchToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.hatchToolStripMenuItem.Name = "hatchToolStripMenuItem";
            this.hatchToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.hatchToolStripMenuItem.Text = "Hatch...";
            this.hatchToolStripMenuItem.Click += new System.EventHandler(this.hatchToolStripMenuItem_Click);
            // 
            // toolStripSeparator24
            // 
            this.toolStripSeparator24.Name = "toolStripSeparator24";
            this.toolStripSeparator24.Size = new System.Drawing.Size(169, 6);
            // 
            // createBlockToolStripMenuItem
            // 
            this.createBlockToolStripMenuItem.Image = global::ArtCad.Properties.Resources.DrawMakeBlock;
            this.createBlockToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.createBlockToolStripMenuItem.Name = "createBlockToolStripMenuItem";
            this.createBlockToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.createBlockToolStripMenuItem.Text = "Create Block...";
            this.createBlockToolStripMenuItem.Click += new System.EventHandler(this.createBlockToolStripMenuItem_Click);
            // 
            // insertBlockToolStripMenuItem
            // 
            this.insertBlockToolStripMenuItem.Name = "insertBlockToolStripMenuItem";
            this.insertBlockToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.insertBlockToolStripMenuItem.Text = "Insert Block...";
            this.insertBlockToolStripMenuItem.Click += new System.EventHandler(this.insertBlockToolStripMenuItem_Click);
            // 
            // defineAttributesToolStripMenuItem
            // 
            this.defineAttributesToolStripMenuItem.Name = "defineAttributesToolStripMenuItem";
            this.defineAttributesToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.defineAttributesToolStripMenuItem.Text = "Define Attributes...";
            this.defineAttributesToolStripMenuItem.Click += new System.EventHandler(this.defineAttributesToolStripMenuItem_Click);
            // 
            // dimensionToolStripMenuItem
            // 
            this.dimensionToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.linearToolStripMenuItem,
            this.alignedToolStripMenuItem,
            this.ordinateToolStripMenuItem,
            this.radiusToolStripMenuItem,
            this.diameterToolStripMenuItem,
            this.angularToolStripMenuItem,
            this.toolStripSeparator31,
            this.leaderToolStripMenuItem,
            this.centreMarkToolStripMenuItem,
            this.toolStripSeparator32,
            this.stylesToolStripMenuItem});
            this.dimensionToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.dimensionToolStripMenuItem.Name = "dimensionToolStripMenuItem";
            this.dimensionToolStripMenuItem.Size = new System.Drawing.Size(76, 20);
            this.dimensionToolStripMenuItem.Text = "Dimension";
            // 
            // linearToolStripMenuItem
            // 
            this.linearToolStripMenuItem.Image = global::ArtCad.Properties.Resources.LinearDimension;
            this.linearToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.linearToolStripMenuItem.Name = "linearToolStripMenuItem";
            this.linearToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.linearToolStripMenuItem.Text = "Linear";
            this.linearToolStripMenuItem.Click += new System.EventHandler(this.linearToolStripMenuItem_Click);
            // 
            // alignedToolStripMenuItem
            // 
            this.alignedToolStripMenuItem.Image = global::ArtCad.Properties.Resources.AlignedDimension;
            this.alignedToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.alignedToolStripMenuItem.Name = "alignedToolStripMenuItem";
            this.alignedToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.alignedToolStripMenuItem.Text = "Aligned";
            this.alignedToolStripMenuItem.Click += new System.EventHandler(this.alignedToolStripMenuItem_Click);
            // 
            // ordinateToolStripMenuItem
            // 
            this.ordinateToolStripMenuItem.Image = global::ArtCad.Properties.Resources.OrdinateDimension;
            this.ordinateToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ordinateToolStripMenuItem.Name = "ordinateToolStripMenuItem";
            this.ordinateToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.ordinateToolStripMenuItem.Text = "Ordinate";
            this.ordinateToolStripMenuItem.Click += new System.EventHandler(this.ordinateToolStripMenuItem_Click);
            // 
            // radiusToolStripMenuItem
            // 
            this.radiusToolStripMenuItem.Image = global::ArtCad.Properties.Resources.RadiusDimension;
            this.radiusToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.radiusToolStripMenuItem.Name = "radiusToolStripMenuItem";
            this.radiusToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.radiusToolStripMenuItem.Text = "Radius";
            this.radiusToolStripMenuItem.Click += new System.EventHandler(this.radiusToolStripMenuItem_Click);
            // 
            // diameterToolStripMenuItem
            // 
            this.diameterToolStripMenuItem.Image = global::ArtCad.Properties.Resources.DiameterDimension;
            this.diameterToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.diameterToolStripMenuItem.Name = "diameterToolStripMenuItem";
            this.diameterToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.diameterToolStripMenuItem.Text = "Diameter";
            this.diameterToolStripMenuItem.Click += new System.EventHandler(this.diameterToolStripMenuItem_Click);
            // 
            // angularToolStripMenuItem
            // 
            this.angularToolStripMenuItem.Image = global::ArtCad.Properties.Resources.AngularDimension;
            this.angularToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.angularToolStripMenuItem.Name = "angularToolStripMenuItem";
            this.angularToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.angularToolStripMenuItem.Text = "Angular";
            this.angularToolStripMenuItem.Click += new System.EventHandler(this.angularToolStripMenuItem_Click);
            // 
            // toolStripSeparator31
            // 
            this.toolStripSeparator31.Name = "toolStripSeparator31";
            this.toolStripSeparator31.Size = new System.Drawing.Size(136, 6);
            // 
            // leaderToolStripMenuItem
            // 
            this.leaderToolStripMenuItem.Image = global::ArtCad.Properties.Resources.QuickLeader;
            this.leaderToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.leaderToolStripMenuItem.Name = "leaderToolStripMenuItem";
            this.leaderToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.leaderToolStripMenuItem.Text = "Leader";
            this.leaderToolStripMenuItem.Click += new System.EventHandler(this.leaderToolStripMenuItem_Click);
            // 
            // centreMarkToolStripMenuItem
            // 
            this.centreMarkToolStripMenuItem.Image = global::ArtCad.Properties.Resources.CentreMark;
            this.centreMarkToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.centreMarkToolStripMenuItem.Name = "centreMarkToolStripMenuItem";
            this.centreMarkToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.centreMarkToolStripMenuItem.Text = "Centre Mark";
            this.centreMarkToolStripMenuItem.Click += new System.EventHandler(this.centreMarkToolStripMenuItem_Click);
            // 
            // toolStripSeparator32
            // 
            this.toolStripSeparator32.Name = "toolStripSeparator32";
            this.toolStripSeparator32.Size = new System.Drawing.Size(136, 6);
            // 
            // stylesToolStripMenuItem
            // 
            this.stylesToolStripMenuItem.Image = global::ArtCad.Properties.Resources.DimensionStyles;
            this.stylesToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.stylesToolStripMenuItem.Name = "stylesToolStripMenuItem";
            this.stylesToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.stylesToolStripMenuItem.Text = "Styles...";
            this.stylesToolStripMenuItem.Click += new System.EventHandler(this.stylesToolStripMenuItem_Click);
            // 
            // insertToolStripMenuItem
            // 
            this.insertToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.blockToolStripMenuItem,
            this.externalReferenceToolStripMenuItem,
            this.rasterImageToolStripMenuItem,
            this.arcViewShapefileToolStripMenuItem,
            this.toolStripSeparator33,
            this.xrefManagerInsertToolStripMenuItem,
            this.imageManagerInsertToolStripMenuItem});
            this.insertToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.insertToolStripMenuItem.Name = "insertToolStripMenuItem";
            this.insertToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.insertToolStripMenuItem.Text = "&Insert";
            // 
            // blockToolStripMenuItem
            // 
            this.blockToolStripMenuItem.Image = global::ArtCad.Properties.Resources.InsertBlock;
            this.blockToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.blockToolStripMenuItem.Name = "blockToolStripMenuItem";
            this.blockToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.blockToolStripMenuItem.Text = "Block...";
            this.blockToolStripMenuItem.Click += new System.EventHandler(this.blockToolStripMenuItem_Click);
            // 
            // externalReferenceToolStripMenuItem
            // 
            this.externalReferenceToolStripMenuItem.Name = "externalReferenceToolStripMenuItem";
            this.externalReferenceToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.externalReferenceToolStripMenuItem.Text = "External Reference...";
            this.externalReferenceToolStripMenuItem.Click += new System.EventHandler(this.externalReferenceToolStripMenuItem_Click);
            // 
            // rasterImageToolStripMenuItem
            // 
            this.rasterImageToolStripMenuItem.Image = global::ArtCad.Properties.Resources.InsertImage;
            this.rasterImageToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.rasterImageToolStripMenuItem.Name = "rasterImageToolStripMenuItem";
            this.rasterImageToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.rasterImageToolStripMenuItem.Text = "Raster Image...";
            this.rasterImageToolStripMenuItem.Click += new System.EventHandler(this.rasterImageToolStripMenuItem_Click);
            // 
            // arcViewShapefileToolStripMenuItem
            // 
            this.arcViewShapefileToolStripMenuItem.Name = "arcViewShapefileToolStripMenuItem";
            this.arcViewShapefileToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.arcViewShapefileToolStripMenuItem.Text = "ArcView Shapefile...";
            this.arcViewShapefileToolStripMenuItem.Click += new System.EventHandler(this.arcViewShapefileToolStripMenuItem_Click);
            // 
            // toolStripSeparator33
            // 
            this.toolStripSeparator33.Name = "toolStripSeparator33";
            this.toolStripSeparator33.Size = new System.Drawing.Size(176, 6);
            // 
            // xrefManagerInsertToolStripMenuItem
            // 
            this.xrefManagerInsertToolStripMenuItem.Name = "xrefManagerInsertToolStripMenuItem";
            this.xrefManagerInsertToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.xrefManagerInsertToolStripMenuItem.Text = "Xref Manager...";
            this.xrefManagerInsertToolStripMenuItem.Click += new System.EventHandler(this.xrefManagerInsertToolStripMenuItem_Click);
            // 
            // imageManagerInsertToolStripMenuItem
            // 
            this.imageManagerInsertToolStripMenuItem.Name = "imageManagerInsertToolStripMenuItem";
            this.imageManagerInsertToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.imageManagerInsertToolStripMenuItem.Text = "Image Manager...";
            this.imageManagerInsertToolStripMenuItem.Click += new System.EventHandler(this.imageManagerInsertToolStripMenuItem_Click);
            // 
            // selectToolStripMenuItem
            // 
            this.selectToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.byIdentifierToolStripMenuItem,
            this.byUserDataToolStripMenuItem,
            this.byTextToolStripMenuItem,
            this.toolStripSeparator34,
            this.byPointToolStripMenuItem,
            this.byRectangleToolStripMenuItem,
            this.byPolygonToolStripMenuItem,
            this.byPolylineToolStripMenuItem,
            this.byDistanceToolStripMenuItem,
            this.toolStripSeparator35,
            this.currentLayerToolStripMenuItem});
            this.selectToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.selectToolStripMenuItem.Name = "selectToolStripMenuItem";
            this.selectToolStripMenuItem.Size = new System.Drawing.Size(50, 20);
            this.selectToolStripMenuItem.Text = "&Select";
            // 
            // byIdentifierToolStripMenuItem
            // 
            this.byIdentifierToolStripMenuItem.Name = "byIdentifierToolStripMenuItem";
            this.byIdentifierToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.byIdentifierToolStripMenuItem.Text = "By Identifier...";
            this.byIdentifierToolStripMenuItem.Click += new System.EventHandler(this.byIdentifierToolStripMenuItem_Click);
            // 
            // byUserDataToolStripMenuItem
            // 
            this.byUserDataToolStripMenuItem.Name = "byUserDataToolStripMenuItem";
            this.byUserDataToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.byUserDataToolStripMenuItem.Text = "By User Data...";
            this.byUserDataToolStripMenuItem.Click += new System.EventHandler(this.byUserDataToolStripMenuItem_Click);
            // 
            // byTextToolStripMenuItem
            // 
            this.byTextToolStripMenuItem.Name = "byTextToolStripMenuItem";
            this.byTextToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.byTextToolStripMenuItem.Text = "By Text...";
            this.byTextToolStripMenuItem.Click += new System.EventHandler(this.byTextToolStripMenuItem_Click);
            // 
            // toolStripSeparator34
            // 
            this.toolStripSeparator34.Name = "toolStripSeparator34";
            this.toolStripSeparator34.Size = new System.Drawing.Size(146, 6);
            // 
            // byPointToolStripMenuItem
            // 
            this.byPointToolStripMenuItem.Name = "byPointToolStripMenuItem";
            this.byPointToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.byPointToolStripMenuItem.Text = "By Point";
            this.byPointToolStripMenuItem.Click += new System.EventHandler(this.byPointToolStripMenuItem_Click);
            // 
            // byRectangleToolStripMenuItem
            // 
            this.byRectangleToolStripMenuItem.Name = "byRectangleToolStripMenuItem";
            this.byRectangleToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.byRectangleToolStripMenuItem.Text = "By Rectangle";
            this.byRectangleToolStripMenuItem.Click += new System.EventHandler(this.byRectangleToolStripMenuItem_Click);
            // 
            // byPolygonToolStripMenuItem
            // 
            this.byPolygonToolStripMenuItem.Name = "byPolygonToolStripMenuItem";
            this.byPolygonToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.byPolygonToolStripMenuItem.Text = "By Polygon";
            this.byPolygonToolStripMenuItem.Click += new System.EventHandler(this.byPolygonToolStripMenuItem_Click);
            // 
            // byPolylineToolStripMenuItem
            // 
            this.byPolylineToolStripMenuItem.Name = "byPolylineToolStripMenuItem";
            this.byPolylineToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.byPolylineToolStripMenuItem.Text = "By Polyline";
            this.byPolylineToolStripMenuItem.Click += new System.EventHandler(this.byPolylineToolStripMenuItem_Click);
            // 
            // byDistanceToolStripMenuItem
            // 
            this.byDistanceToolStripMenuItem.Name = "byDistanceToolStripMenuItem";
            this.byDistanceToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.byDistanceToolStripMenuItem.Text = "By Distance";
            this.byDistanceToolStripMenuItem.Click += new System.EventHandler(this.byDistanceToolStripMenuItem_Click);
            // 
            // toolStripSeparator35
            // 
            this.toolStripSeparator35.Name = "toolStripSeparator35";
            this.toolStripSeparator35.Size = new System.Drawing.Size(146, 6);
            // 
            // currentLayerToolStripMenuItem
            // 
            this.currentLayerToolStripMenuItem.Name = "currentLayerToolStripMenuItem";
            this.currentLayerToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.currentLayerToolStripMenuItem.Text = "Current Layer";
            this.currentLayerToolStripMenuItem.Click += new System.EventHandler(this.currentLayerToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.distanceToolStripMenuItem,
            this.distanceAlongPolylineToolStripMenuItem,
            this.areaToolStripMenuItem,
            this.areaByInnerPointToolStripMenuItem,
            this.calibrateToolStripMenuItem,
            this.toolStripSeparator36,
            this.gridToolStripMenuItem,
            this.polarTrackingToolStripMenuItem,
            this.objectSnapToolStripMenuItem,
            this.toolStripSeparator37,
            this.convertTTFToVCFToolStripMenuItem,
            this.convertSHXToVCFToolStripMenuItem,
            this.installedArtCADFontsToolStripMenuItem,
            this.toolStripSeparator38,
            this.draToolStripMenuItem,
            this.makeRasterToolStripMenuItem,
            this.optionsToolStripMenuItem,
            this.plugInsToolStripMenuItem});
            this.toolsToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.toolsToolStripMenuItem.Text = "&Tools";
            // 
            // distanceToolStripMenuItem
            // 
            this.distanceToolStripMenuItem.Image = global::ArtCad.Properties.Resources.MeasureDistance;
            this.distanceToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.distanceToolStripMenuItem.Name = "distanceToolStripMenuItem";
            this.distanceToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.distanceToolStripMenuItem.Text = "Distance";
            this.distanceToolStripMenuItem.Click += new System.EventHandler(this.distanceToolStripMenuItem_Click);
            // 
            // distanceAlongPolylineToolStripMenuItem
            // 
            this.distanceAlongPolylineToolStripMenuItem.Name = "distanceAlongPolylineToolStripMenuItem";
            this.distanceAlongPolylineToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.distanceAlongPolylineToolStripMenuItem.Text = "Distance Along Polyline";
            this.distanceAlongPolylineToolStripMenuItem.Click += new System.EventHandler(this.distanceAlongPolylineToolStripMenuItem_Click);
            // 
            // areaToolStripMenuItem
            // 
            this.areaToolStripMenuItem.Image = global::ArtCad.Properties.Resources.MeasureArea;
            this.areaToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.areaToolStripMenuItem.Name = "areaToolStripMenuItem";
            this.areaToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.areaToolStripMenuItem.Text = "Area";
            this.areaToolStripMenuItem.Click += new System.EventHandler(this.areaToolStripMenuItem_Click);
            // 
            // areaByInnerPointToolStripMenuItem
            // 
            this.areaByInnerPointToolStripMenuItem.Image = global::ArtCad.Properties.Resources.PolygonArea;
            this.areaByInnerPointToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.areaByInnerPointToolStripMenuItem.Name = "areaByInnerPointToolStripMenuItem";
            this.areaByInnerPointToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.areaByInnerPointToolStripMenuItem.Text = "Area By Inner Point";
            this.areaByInnerPointToolStripMenuItem.Click += new System.EventHandler(this.areaByInnerPointToolStripMenuItem_Click);
            // 
            // calibrateToolStripMenuItem
            // 
            this.calibrateToolStripMenuItem.Name = "calibrateToolStripMenuItem";
            this.calibrateToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.calibrateToolStripMenuItem.Text = "Calibrate...";
            this.calibrateToolStripMenuItem.Click += new System.EventHandler(this.calibrateToolStripMenuItem_Click);
            // 
            // toolStripSeparator36
            // 
            this.toolStripSeparator36.Name = "toolStripSeparator36";
            this.toolStripSeparator36.Size = new System.Drawing.Size(199, 6);
            // 
            // gridToolStripMenuItem
            // 
            this.gridToolStripMenuItem.Image = global::ArtCad.Properties.Resources.CoordGrid;
            this.gridToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.gridToolStripMenuItem.Name = "gridToolStripMenuItem";
            this.gridToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.gridToolStripMenuItem.Text = "Grid...";
            this.gridToolStripMenuItem.Click += new System.EventHandler(this.gridToolStripMenuItem_Click);
            // 
            // polarTrackingToolStripMenuItem
            // 
            this.polarTrackingToolStripMenuItem.Image = global::ArtCad.Properties.Resources.PolarTracking;
            this.polarTrackingToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.polarTrackingToolStripMenuItem.Name = "polarTrackingToolStripMenuItem";
            this.polarTrackingToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.polarTrackingToolStripMenuItem.Text = "Polar Tracking...";
            this.polarTrackingToolStripMenuItem.Click += new System.EventHandler(this.polarTrackingToolStripMenuItem_Click);
            // 
            // objectSnapToolStripMenuItem
            // 
            this.objectSnapToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.settingsToolStripMenuItem,
            this.clearAllToolStripMenuItem,
            this.toolStripSeparator1,
            this.toEndpointToolStripMenuItem,
            this.toMidpointToolStripMenuItem,
            this.toCentreToolStripMenuItem,
            this.toNodeToolStripMenuItem,
            this.toIntersectionToolStripMenuItem,
            this.toPerpendicularToolStripMenuItem,
            this.toTangentToolStripMenuItem,
            this.toNearestToolStripMenuItem,
            this.toGripToolStripMenuItem});
            this.objectSnapToolStripMenuItem.Name = "objectSnapToolStripMenuItem";
            this.objectSnapToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.objectSnapToolStripMenuItem.Text = "Object Snap";
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.Image = global::ArtCad.Properties.Resources.SnapSettings;
            this.settingsToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.settingsToolStripMenuItem.Text = "Settings...";
            this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
            // 
            // clearAllToolStripMenuItem
            // 
            this.clearAllToolStripMenuItem.Image = global::ArtCad.Properties.Resources.SnapClear;
            this.clearAllToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.clearAllToolStripMenuItem.Name = "clearAllToolStripMenuItem";
            this.clearAllToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.clearAllToolStripMenuItem.Text = "Clear All";
            this.clearAllToolStripMenuItem.Click += new System.EventHandler(this.clearAllToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(158, 6);
            // 
            // toEndpointToolStripMenuItem
            // 
            this.toEndpointToolStripMenuItem.CheckOnClick = true;
            this.toEndpointToolStripMenuItem.Image = global::ArtCad.Properties.Resources.EndPoint;
            this.toEndpointToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toEndpointToolStripMenuItem.Name = "toEndpointToolStripMenuItem";
            this.toEndpointToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.toEndpointToolStripMenuItem.Text = "to Endpoint";
            this.toEndpointToolStripMenuItem.CheckedChanged += new System.EventHandler(this.endPointToolStripButton_CheckedChanged);
            // 
            // toMidpointToolStripMenuItem
            // 
            this.toMidpointToolStripMenuItem.CheckOnClick = true;
            this.toMidpointToolStripMenuItem.Image = global::ArtCad.Properties.Resources.MidPoint;
            this.toMidpointToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toMidpointToolStripMenuItem.Name = "toMidpointToolStripMenuItem";
            this.toMidpointToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.toMidpointToolStripMenuItem.Text = "to Midpoint";
            this.toMidpointToolStripMenuItem.CheckedChanged += new System.EventHandler(this.midPointToolStripButton_CheckedChanged);
            // 
            // toCentreToolStripMenuItem
            // 
            this.toCentreToolStripMenuItem.CheckOnClick = true;
            this.toCentreToolStripMenuItem.Image = global::ArtCad.Properties.Resources.CentrePoint;
            this.toCentreToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toCentreToolStripMenuItem.Name = "toCentreToolStripMenuItem";
            this.toCentreToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.toCentreToolStripMenuItem.Text = "to Centre";
            this.toCentreToolStripMenuItem.CheckedChanged += new System.EventHandler(this.centreToolStripButton_CheckedChanged);
            // 
            // toNodeToolStripMenuItem
            // 
            this.toNodeToolStripMenuItem.CheckOnClick = true;
            this.toNodeToolStripMenuItem.Image = global::ArtCad.Properties.Resources.Point;
            this.toNodeToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toNodeToolStripMenuItem.Name = "toNodeToolStripMenuItem";
            this.toNodeToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.toNodeToolStripMenuItem.Text = "to Node";
            this.toNodeToolStripMenuItem.CheckedChanged += new System.EventHandler(this.pointToolStripButton_CheckedChanged);
            // 
            // toIntersectionToolStripMenuItem
            // 
            this.toIntersectionToolStripMenuItem.CheckOnClick = true;
            this.toIntersectionToolStripMenuItem.Image = global::ArtCad.Properties.Resources.Intersection;
            this.toIntersectionToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toIntersectionToolStripMenuItem.Name = "toIntersectionToolStripMenuItem";
            this.toIntersectionToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.toIntersectionToolStripMenuItem.Text = "to Intersection";
            this.toIntersectionToolStripMenuItem.CheckedChanged += new System.EventHandler(this.intersectionToolStripButton_CheckedChanged);
            // 
            // toPerpendicularToolStripMenuItem
            // 
            this.toPerpendicularToolStripMenuItem.CheckOnClick = true;
            this.toPerpendicularToolStripMenuItem.Image = global::ArtCad.Properties.Resources.Perpendicular;
            this.toPerpendicularToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toPerpendicularToolStripMenuItem.Name = "toPerpendicularToolStripMenuItem";
            this.toPerpendicularToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.toPerpendicularToolStripMenuItem.Text = "to Perpendicular";
            this.toPerpendicularToolStripMenuItem.CheckedChanged += new System.EventHandler(this.perpendicularToolStripButton_CheckedChanged);
            // 
            // toTangentToolStripMenuItem
            // 
            this.toTangentToolStripMenuItem.CheckOnClick = true;
            this.toTangentToolStripMenuItem.Image = global::ArtCad.Properties.Resources.Tangent;
            this.toTangentToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toTangentToolStripMenuItem.Name = "toTangentToolStripMenuItem";
            this.toTangentToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.toTangentToolStripMenuItem.Text = "to Tangent";
            this.toTangentToolStripMenuItem.CheckedChanged += new System.EventHandler(this.tangentToolStripButton_CheckedChanged);
            // 
            // toNearestToolStripMenuItem
            // 
            this.toNearestToolStripMenuItem.CheckOnClick = true;
            this.toNearestToolStripMenuItem.Image = global::ArtCad.Properties.Resources.Nearest;
            this.toNearestToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toNearestToolStripMenuItem.Name = "toNearestToolStripMenuItem";
            this.toNearestToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.toNearestToolStripMenuItem.Text = "to Nearest";
            this.toNearestToolStripMenuItem.CheckedChanged += new System.EventHandler(this.nearestToolStripButton_CheckedChanged);
            // 
            // toGripToolStripMenuItem
            // 
            this.toGripToolStripMenuItem.CheckOnClick = true;
            this.toGripToolStripMenuItem.Image = global::ArtCad.Properties.Resources.Grip;
            this.toGripToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toGripToolStripMenuItem.Name = "toGripToolStripMenuItem";
            this.toGripToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.toGripToolStripMenuItem.Text = "to Grip";
            this.toGripToolStripMenuItem.CheckedChanged += new System.EventHandler(this.gripToolStripButton_CheckedChanged);
            // 
            // toolStripSeparator37
            // 
            this.toolStripSeparator37.Name = "toolStripSeparator37";
            this.toolStripSeparator37.Size = new System.Drawing.Size(199, 6);
            // 
            // convertTTFToVCFToolStripMenuItem
            // 
            this.convertTTFToVCFToolStripMenuItem.Name = "convertTTFToVCFToolStripMenuItem";
            this.convertTTFToVCFToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.convertTTFToVCFToolStripMenuItem.Text = "Convert TTF To VCF...";
            this.convertTTFToVCFToolStripMenuItem.Click += new System.EventHandler(this.convertTTFToVCFToolStripMenuItem_Click);
            // 
            // convertSHXToVCFToolStripMenuItem
            // 
            this.convertSHXToVCFToolStripMenuItem.Name = "convertSHXToVCFToolStripMenuItem";
            this.convertSHXToVCFToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.convertSHXToVCFToolStripMenuItem.Text = "Convert SHX To VCF...";
            this.convertSHXToVCFToolStripMenuItem.Click += new System.EventHandler(this.convertSHXToVCFToolStripMenuItem_Click);
            // 
            // installedArtCADFontsToolStripMenuItem
            // 
            this.installedArtCADFontsToolStripMenuItem.Name = "installedArtCADFontsToolStripMenuItem";
            this.installedArtCADFontsToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.installedArtCADFontsToolStripMenuItem.Text = "Installed ArtCAD Fonts...";
            this.installedArtCADFontsToolStripMenuItem.Click += new System.EventHandler(this.installedArtCADFontsToolStripMenuItem_Click);
            // 
            // toolStripSeparator38
            // 
            this.toolStripSeparator38.Name = "toolStripSeparator38";
            this.toolStripSeparator38.Size = new System.Drawing.Size(199, 6);
            // 
            // draToolStripMenuItem
            // 
            this.draToolStripMenuItem.Name = "draToolStripMenuItem";
            this.draToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.draToolStripMenuItem.Text = "Drawing Information...";
            this.draToolStripMenuItem.Click += new System.EventHandler(this.draToolStripMenuItem_Click);
            // 
            // makeRasterToolStripMenuItem
            // 
            this.makeRasterToolStripMenuItem.Name = "makeRasterToolStripMenuItem";
            this.makeRasterToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.makeRasterToolStripMenuItem.Text = "Make Raster...";
            this.makeRasterToolStripMenuItem.Click += new System.EventHandler(this.makeRasterToolStripMenuItem_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.optionsToolStripMenuItem.Text = "Options...";
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // plugInsToolStripMenuItem
            // 
            this.plugInsToolStripMenuItem.Name = "plugInsToolStripMenuItem";
            this.plugInsToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.plugInsToolStripMenuItem.Text = "Plug-Ins...";
            this.plugInsToolStripMenuItem.Click += new System.EventHandler(this.plugInsToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contentsToolStripMenuItem,
            this.tipOfTheDayToolStripMenuItem,
            this.toolStripSeparator39,
            this.aboutArtCADToolStripMenuItem});
            this.helpToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // contentsToolStripMenuItem
            // 
            this.contentsToolStripMenuItem.Image = global::ArtCad.Properties.Resources.Help;
            this.contentsToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
            this.contentsToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.contentsToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.contentsToolStripMenuItem.Text = "&Contents";
            this.contentsToolStripMenuItem.Click += new System.EventHandler(this.contentsToolStripMenuItem_Click);
            // 
            // tipOfTheDayToolStripMenuItem
            // 
            this.tipOfTheDayToolStripMenuItem.Name = "tipOfTheDayToolStripMenuItem";
            this.tipOfTheDayToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.tipOfTheDayToolStripMenuItem.Text = "Tip Of The Day...";
            this.tipOfTheDayToolStripMenuItem.Click += new System.EventHandler(this.tipOfTheDayToolStripMenuItem_Click);
            // 
            // toolStripSeparator39
            // 
            this.toolStripSeparator39.Name = "toolStripSeparator39";
            this.toolStripSeparator39.Size = new System.Drawing.Size(159, 6);
            // 
            // aboutArtCADToolStripMenuItem
            // 
            this.aboutArtCADToolStripMenuItem.Name = "aboutArtCADToolStripMenuItem";
            this.aboutArtCADToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.aboutArtCADToolStripMenuItem.Text = "&About ArtCAD...";
            // 
            // standardToolStrip
            // 
            this.standardToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.standardToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripButton,
            this.OpenToolStripButton,
            this.recentToolStripButton,
            this.saveToolStripButton,
            this.toolStripSeparator3,
            this.printToolStripButton,
            this.printPreviewToolStripButton,
            this.toolStripSeparator4,
            this.panRealtimeToolStripButton,
            this.zoomRealtimeToolStripButton,
            this.zoomWindowToolStripButton,
            this.zoomExtentsToolStripButton,
            this.zoomPreviousToolStripButton,
            this.magnifierToolStripButton,
            this.toolStripSeparator5,
            this.cutToolStripButton,
            this.copyToolStripButton,
            this.pasteToolStripButton,
            this.toolStripSeparator6,
            this.undoToolStripButton,
            this.redoToolStripButton,
            this.toolStripSeparator7,
            this.measureDistanceToolStripButton,
            this.measureAreaToolStripButton,
            this.polygonAreaToolStripButton,
            this.toolStripSeparator8,
            this.helpToolStripButton});
            this.standardToolStrip.Location = new System.Drawing.Point(3, 24);
            this.standardToolStrip.Name = "standardToolStrip";
            this.standardToolStrip.Size = new System.Drawing.Size(531, 25);
            this.standardToolStrip.TabIndex = 12;
            this.standardToolStrip.Text = "toolStrip1";
            // 
            // newToolStripButton
            // 
            this.newToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.newToolStripButton.Image = global::ArtCad.Properties.Resources.New;
            this.newToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.newToolStripButton.Name = "newToolStripButton";
            this.newToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.newToolStripButton.Text = "Create a new drawing";
            this.newToolStripButton.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // OpenToolStripButton
            // 
            this.OpenToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.OpenToolStripButton.Image = global::ArtCad.Properties.Resources.Open;
            this.OpenToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.OpenToolStripButton.Name = "OpenToolStripButton";
            this.OpenToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.OpenToolStripButton.Text = "Open an existing drawing";
            this.OpenToolStripButton.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // recentToolStripButton
            // 
            this.recentToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.recentToolStripButton.Image = global::ArtCad.Properties.Resources.OpenRecent;
            this.recentToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.recentToolStripButton.Name = "recentToolStripButton";
            this.recentToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.recentToolStripButton.Text = "Open a recent drawing";
            this.recentToolStripButton.Click += new System.EventHandler(this.recentToolStripMenuItem_Click);
            // 
            // saveToolStripButton
            // 
            this.saveToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveToolStripButton.Image = global::ArtCad.Properties.Resources.Save;
            this.saveToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripButton.Name = "saveToolStripButton";
            this.saveToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.saveToolStripButton.Text = "Save File";
            this.saveToolStripButton.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // printToolStripButton
            // 
            this.printToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.printToolStripButton.Image = global::ArtCad.Properties.Resources.Print;
            this.printToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printToolStripButton.Name = "printToolStripButton";
            this.printToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.printToolStripButton.Text = "Print";
            this.printToolStripButton.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            // 
            // printPreviewToolStripButton
            // 
            this.printPreviewToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.printPreviewToolStripButton.Image = global::ArtCad.Properties.Resources.PrintPreview;
            this.printPreviewToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printPreviewToolStripButton.Name = "printPreviewToolStripButton";
            this.printPreviewToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.printPreviewToolStripButton.Text = "Print Preview";
            this.printPreviewToolStripButton.Click += new System.EventHandler(this.printerPreviewToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // panRealtimeToolStripButton
            // 
            this.panRealtimeToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.panRealtimeToolStripButton.Image = global::ArtCad.Properties.Resources.PanRealtime;
            this.panRealtimeToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.panRealtimeToolStripButton.Name = "panRealtimeToolStripButton";
            this.panRealtimeToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.panRealtimeToolStripButton.Text = "Pan Realtime";
            this.panRealtimeToolStripButton.Click += new System.EventHandler(this.panRealtimeToolStripMenuItem_Click);
            // 
            // zoomRealtimeToolStripButton
            // 
            this.zoomRealtimeToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.zoomRealtimeToolStripButton.Image = global::ArtCad.Properties.Resources.ZoomRealtime;
            this.zoomRealtimeToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.zoomRealtimeToolStripButton.Name = "zoomRealtimeToolStripButton";
            this.zoomRealtimeToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.zoomRealtimeToolStripButton.Text = "Zoom Realtime";
            this.zoomRealtimeToolStripButton.Click += new System.EventHandler(this.zoomRealtimeToolStripMenuItem_Click);
            // 
            // zoomWindowToolStripButton
            // 
            this.zoomWindowToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.zoomWindowToolStripButton.Image = global::ArtCad.Properties.Resources.ZoomWindow;
            this.zoomWindowToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.zoomWindowToolStripButton.Name = "zoomWindowToolStripButton";
            this.zoomWindowToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.zoomWindowToolStripButton.Text = "Zoom Window";
            this.zoomWindowToolStripButton.Click += new System.EventHandler(this.zoomWindowToolStripMenuItem_Click);
            // 
            // zoomExtentsToolStripButton
            // 
            this.zoomExtentsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.zoomExtentsToolStripButton.Image = global::ArtCad.Properties.Resources.ZoomExtents;
            this.zoomExtentsToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.zoomExtentsToolStripButton.Name = "zoomExtentsToolStripButton";
            this.zoomExtentsToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.zoomExtentsToolStripButton.Text = "Zoom Extents";
            this.zoomExtentsToolStripButton.Click += new System.EventHandler(this.zoomExtentsToolStripMenuItem_Click);
            // 
            // zoomPreviousToolStripButton
            // 
            this.zoomPreviousToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.zoomPreviousToolStripButton.Image = global::ArtCad.Properties.Resources.ZoomPrevious;
            this.zoomPreviousToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.zoomPreviousToolStripButton.Name = "zoomPreviousToolStripButton";
            this.zoomPreviousToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.zoomPreviousToolStripButton.Text = "Zoom Previous";
            this.zoomPreviousToolStripButton.Click += new System.EventHandler(this.zoomPreviousToolStripMenuItem_Click);
            // 
            // magnifierToolStripButton
            // 
            this.magnifierToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.magnifierToolStripButton.Image = global::ArtCad.Properties.Resources.Magnifier;
            this.magnifierToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.magnifierToolStripButton.Name = "magnifierToolStripButton";
            this.magnifierToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.magnifierToolStripButton.Text = "Magnifier";
            this.magnifierToolStripButton.Click += new System.EventHandler(this.magnifierToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // cutToolStripButton
            // 
            this.cutToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.cutToolStripButton.Image = global::ArtCad.Properties.Resources.Cut;
            this.cutToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.cutToolStripButton.Name = "cutToolStripButton";
            this.cutToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.cutToolStripButton.Text = "Cut";
            this.cutToolStripButton.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // 
            // copyToolStripButton
            // 
            this.copyToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.copyToolStripButton.Image = global::ArtCad.Properties.Resources.Copy;
            this.copyToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.copyToolStripButton.Name = "copyToolStripButton";
            this.copyToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.copyToolStripButton.Text = "Copy";
            this.copyToolStripButton.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripButton
            // 
            this.pasteToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.pasteToolStripButton.Image = global::ArtCad.Properties.Resources.Paste;
            this.pasteToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.pasteToolStripButton.Name = "pasteToolStripButton";
            this.pasteToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.pasteToolStripButton.Text = "Paste";
            this.pasteToolStripButton.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // undoToolStripButton
            // 
            this.undoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.undoToolStripButton.Image = global::ArtCad.Properties.Resources.Undo;
            this.undoToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.undoToolStripButton.Name = "undoToolStripButton";
            this.undoToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.undoToolStripButton.Text = "Undo";
            this.undoToolStripButton.Click += new System.EventHandler(this.undoToolStripMenuItem_Click);
            // 
            // redoToolStripButton
            // 
            this.redoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.redoToolStripButton.Image = global::ArtCad.Properties.Resources.Redo;
            this.redoToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.redoToolStripButton.Name = "redoToolStripButton";
            this.redoToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.redoToolStripButton.Text = "Redo";
            this.redoToolStripButton.Click += new System.EventHandler(this.redoToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // measureDistanceToolStripButton
            // 
            this.measureDistanceToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.measureDistanceToolStripButton.Image = global::ArtCad.Properties.Resources.MeasureDistance;
            this.measureDistanceToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.measureDistanceToolStripButton.Name = "measureDistanceToolStripButton";
            this.measureDistanceToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.measureDistanceToolStripButton.Text = "Measure Distance";
            this.measureDistanceToolStripButton.Click += new System.EventHandler(this.distanceToolStripMenuItem_Click);
            // 
            // measureAreaToolStripButton
            // 
            this.measureAreaToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.measureAreaToolStripButton.Image = global::ArtCad.Properties.Resources.MeasureArea;
            this.measureAreaToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.measureAreaToolStripButton.Name = "measureAreaToolStripButton";
            this.measureAreaToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.measureAreaToolStripButton.Text = "Measure Area";
            this.measureAreaToolStripButton.Click += new System.EventHandler(this.areaToolStripMenuItem_Click);
            // 
            // polygonAreaToolStripButton
            // 
            this.polygonAreaToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.polygonAreaToolStripButton.Image = global::ArtCad.Properties.Resources.PolygonArea;
            this.polygonAreaToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.polygonAreaToolStripButton.Name = "polygonAreaToolStripButton";
            this.polygonAreaToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.polygonAreaToolStripButton.Text = "Area by inner point";
            this.polygonAreaToolStripButton.Click += new System.EventHandler(this.areaByInnerPointToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 25);
            // 
            // helpToolStripButton
            // 
            this.helpToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.helpToolStripButton.Image = global::ArtCad.Properties.Resources.Help;
            this.helpToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.helpToolStripButton.Name = "helpToolStripButton";
            this.helpToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.helpToolStripButton.Text = "Help";
            this.helpToolStripButton.Click += new System.EventHandler(this.contentsToolStripMenuItem_Click);
            // 
            // mainContainer
            // 
            // 
            // mainContainer.BottomToolStripPanel
            // 
            this.mainContainer.BottomToolStripPanel.Controls.Add(this.commandToolStrip);
            this.mainContainer.BottomToolStripPanel.Controls.Add(this.acceptToolStrip);
            this.mainContainer.BottomToolStripPanel.Controls.Add(this.mainStatusStrip);
            // 
            // mainContainer.ContentPanel
            // 
            this.mainContainer.ContentPanel.Controls.Add(this.Ribbon);
            this.mainContainer.ContentPanel.Controls.Add(this.VeCAD);
            this.mainContainer.ContentPanel.Margin = new System.Windows.Forms.Padding(4);
            this.mainContainer.ContentPanel.Size = new System.Drawing.Size(1123, 485);
            this.mainContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainContainer.LeftToolStripPanel.Controls.Add(this.editToolStrip);
            this.mainContainer.LeftToolStripPanel.Controls.Add(this.drawToolStrip);
            this.mainContainer.Location = new System.Drawing.Point(0, 0);
            this.mainContainer.Name = "mainContainer";
            this.mainContainer.Size = new System.Drawing.Size(1147, 695);
            this.mainContainer.TabIndex = 13;
            this.mainContainer.Text = "toolStripContainer1";
            // 
            // mainContainer.TopToolStripPanel
            // 
            this.mainContainer.TopToolStripPanel.Controls.Add(this.mainMenuStripLarge);
            this.mainContainer.TopToolStripPanel.Controls.Add(this.standardToolStrip);
            this.mainContainer.TopToolStripPanel.Controls.Add(this.smallMenuStrip);
            this.mainContainer.TopToolStripPanel.Controls.Add(this.objectPropertiesToolStrip);
            this.mainContainer.TopToolStripPanel.Controls.Add(this.dimensionToolStrip);
            this.mainContainer.TopToolStripPanel.Controls.Add(this.snapToolStrip);
            // 
            // commandToolStrip
            // 
            this.commandToolStrip.CanOverflow = false;
            this.commandToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.commandToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.commandToolStrip.Location = new System.Drawing.Point(3, 0);
            this.commandToolStrip.MinimumSize = new System.Drawing.Size(560, 60);
            this.commandToolStrip.Name = "commandToolStrip";
            this.commandToolStrip.Size = new System.Drawing.Size(560, 60);
            this.commandToolStrip.TabIndex = 12;
            this.commandToolStrip.Resize += new System.EventHandler(this.commandToolStrip_Resize);
            // 
            // acceptToolStrip
            // 
            this.acceptToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.acceptToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.acceptToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.acceptToolStripButton,
            this.toolStripSeparator41,
            this.exitToolStripButton});
            this.acceptToolStrip.Location = new System.Drawing.Point(567, 0);
            this.acceptToolStrip.MinimumSize = new System.Drawing.Size(50, 60);
            this.acceptToolStrip.Name = "acceptToolStrip";
            this.acceptToolStrip.Size = new System.Drawing.Size(160, 60);
            this.acceptToolStrip.TabIndex = 13;
            // 
            // acceptToolStripButton
            // 
            this.acceptToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.acceptToolStripButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.acceptToolStripButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.acceptToolStripButton.Image = global::ArtCad.Properties.Resources.Accept;
            this.acceptToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.acceptToolStripButton.Name = "acceptToolStripButton";
            this.acceptToolStripButton.Size = new System.Drawing.Size(108, 57);
            this.acceptToolStripButton.Text = "Accept Parts";
            this.acceptToolStripButton.ToolTipText = "Accept Parts and Exit ArtCad";
            this.acceptToolStripButton.Click += new System.EventHandler(this.acceptToolStripButton_Click);
            // 
            // toolStripSeparator41
            // 
            this.toolStripSeparator41.Name = "toolStripSeparator41";
            this.toolStripSeparator41.Size = new System.Drawing.Size(6, 60);
            // 
            // exitToolStripButton
            // 
            this.exitToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.exitToolStripButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.exitToolStripButton.Image = global::ArtCad.Properties.Resources.Exit;
            this.exitToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.exitToolStripButton.Name = "exitToolStripButton";
            this.exitToolStripButton.Size = new System.Drawing.Size(43, 57);
            this.exitToolStripButton.Text = "Exit";
            this.exitToolStripButton.ToolTipText = "Exit ArtCad";
            this.exitToolStripButton.Click += new System.EventHandler(this.exitToolStripButton_Click);
            // 
            // mainStatusStrip
            // 
            this.mainStatusStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.mainStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mainStatusLabel0,
            this.mainStatusProgressBar,
            this.mainStatusLabel1,
            this.mainStatusLabel2});
            this.mainStatusStrip.Location = new System.Drawing.Point(0, 60);
            this.mainStatusStrip.Name = "mainStatusStrip";
            this.mainStatusStrip.Size = new System.Drawing.Size(1147, 24);
            this.mainStatusStrip.TabIndex = 11;
            this.mainStatusStrip.Text = "statusStrip1";
            // 
            // mainStatusLabel0
            // 
            this.mainStatusLabel0.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)(((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)));
            this.mainStatusLabel0.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.mainStatusLabel0.ImageTransparentColor = System.Drawing.Color.White;
            this.mainStatusLabel0.Name = "mainStatusLabel0";
            this.mainStatusLabel0.Size = new System.Drawing.Size(377, 19);
            this.mainStatusLabel0.Spring = true;
            this.mainStatusLabel0.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mainStatusProgressBar
            // 
            this.mainStatusProgressBar.AutoSize = false;
            this.mainStatusProgressBar.Name = "mainStatusProgressBar";
            this.mainStatusProgressBar.Size = new System.Drawing.Size(100, 18);
            this.mainStatusProgressBar.Visible = false;
            // 
            // mainStatusLabel1
            // 
            this.mainStatusLabel1.AutoSize = false;
            this.mainStatusLabel1.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)(((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)));
            this.mainStatusLabel1.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.mainStatusLabel1.Name = "mainStatusLabel1";
            this.mainStatusLabel1.Size = new System.Drawing.Size(377, 19);
            this.mainStatusLabel1.Spring = true;
            this.mainStatusLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mainStatusLabel2
            // 
            this.mainStatusLabel2.AutoSize = false;
            this.mainStatusLabel2.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)(((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)));
            this.mainStatusLabel2.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.mainStatusLabel2.Name = "mainStatusLabel2";
            this.mainStatusLabel2.Size = new System.Drawing.Size(377, 19);
            this.mainStatusLabel2.Spring = true;
            this.mainStatusLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Ribbon
            // 
            this.Ribbon.ActiveTabPage = this.ribbonPageDrawing;
            this.Ribbon.Controls.Add(this.ribbonPageDrawing);
            this.Ribbon.Location = new System.Drawing.Point(251, 67);
            this.Ribbon.Name = "Ribbon";
            this.Ribbon.PersistGuid = new System.Guid("d9f01a59-45aa-4b95-806c-d20547cc6458");
            this.Ribbon.Size = new System.Drawing.Size(360, 134);
            this.Ribbon.TabIndex = 1;
            this.Ribbon.Visible = false;
            // 
            // ribbonPageDrawing
            // 
            this.ribbonPageDrawing.ButtonOrder = ((ushort)(0));
            this.ribbonPageDrawing.HotkeyText = "D";
            this.ribbonPageDrawing.Items.Add(this.rbnPanelCad);
            this.ribbonPageDrawing.Location = new System.Drawing.Point(2, 31);
            this.ribbonPageDrawing.Name = "ribbonPageDrawing";
            this.ribbonPageDrawing.PersistGuid = new System.Guid("16016bfc-27e1-4ab7-a7cb-dc405af38988");
            this.ribbonPageDrawing.Size = new System.Drawing.Size(354, 99);
            this.ribbonPageDrawing.Text = "Drawing";
            // 
            // rbnPanelCad
            // 
            this.rbnPanelCad.Items.Add(this.rbnCreateShapes);
            this.rbnPanelCad.Items.Add(this.rbnModifyShapes);
            this.rbnPanelCad.Title = "CAD";
            // 
            // rbnCreateShapes
            // 
            this.rbnCreateShapes.Configuration.ControlConfiguration.MaximumSize = new System.Drawing.Size(60, 0);
            this.rbnCreateShapes.Configuration.ControlConfiguration.MinimumSize = new System.Drawing.Size(0, 35);
            this.rbnCreateShapes.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
            this.rbnCreateShapes.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.rbnCreateShapes.Configuration.TitleConfiguration.ContentAlignmentHorizontal = Qios.DevSuite.Components.QPartAlignment.Center;
            this.rbnCreateShapes.Configuration.TitleConfiguration.MaximumSize = new System.Drawing.Size(60, 0);
            this.rbnCreateShapes.Configuration.TitleConfiguration.MinimumSize = new System.Drawing.Size(0, 35);
            this.rbnCreateShapes.Configuration.TitleConfiguration.WrapText = true;
            this.rbnCreateShapes.HotkeyText = "CS";
            this.rbnCreateShapes.IconResourceName = "ArtCad.ArtCad.ico, ArtCad";
            this.rbnCreateShapes.Title = "Create Shapes";
            this.rbnCreateShapes.ToolTipText = "Create Shapes";
            this.rbnCreateShapes.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.rbnCreateShapes_ItemActivated);
            // 
            // rbnModifyShapes
            // 
            this.rbnModifyShapes.Configuration.ControlConfiguration.MaximumSize = new System.Drawing.Size(60, 0);
            this.rbnModifyShapes.Configuration.ControlConfiguration.MinimumSize = new System.Drawing.Size(0, 35);
            this.rbnModifyShapes.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
            this.rbnModifyShapes.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.rbnModifyShapes.Configuration.TitleConfiguration.ContentAlignmentHorizontal = Qios.DevSuite.Components.QPartAlignment.Center;
            this.rbnModifyShapes.Configuration.TitleConfiguration.MaximumSize = new System.Drawing.Size(60, 0);
            this.rbnModifyShapes.Configuration.TitleConfiguration.MinimumSize = new System.Drawing.Size(0, 35);
            this.rbnModifyShapes.Configuration.TitleConfiguration.WrapText = true;
            this.rbnModifyShapes.HotkeyText = "CM";
            this.rbnModifyShapes.IconResourceName = "ArtCad.ArtCad.ico, ArtCad";
            this.rbnModifyShapes.Title = "Modify Shapes";
            this.rbnModifyShapes.ToolTipText = "Modify Shapes";
            this.rbnModifyShapes.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.rbnModifyShapes_ItemActivated);
            // 
            // VeCAD
            // 
            this.VeCAD.Dock = System.Windows.Forms.DockStyle.Fill;
            this.VeCAD.Enabled = true;
            this.VeCAD.Location = new System.Drawing.Point(0, 0);
            this.VeCAD.Name = "VeCAD";
            this.VeCAD.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("VeCAD.OcxState")));
            this.VeCAD.Size = new System.Drawing.Size(1123, 485);
            this.VeCAD.TabIndex = 0;
            this.VeCAD.RegenEvent += new AxVECAD_OCXLib._DVecadEvents_RegenEventHandler(this.VeCAD_RegenEvent);
            this.VeCAD.LoadSave += new AxVECAD_OCXLib._DVecadEvents_LoadSaveEventHandler(this.VeCAD_LoadSave);
            this.VeCAD.Distance += new AxVECAD_OCXLib._DVecadEvents_DistanceEventHandler(this.VeCAD_Distance);
            this.VeCAD.Area += new AxVECAD_OCXLib._DVecadEvents_AreaEventHandler(this.VeCAD_Area);
            this.VeCAD.Prompt += new AxVECAD_OCXLib._DVecadEvents_PromptEventHandler(this.VeCAD_Prompt);
            this.VeCAD.SelPage += new AxVECAD_OCXLib._DVecadEvents_SelPageEventHandler(this.VeCAD_SelPage);
            this.VeCAD.MouseMoveEvent += new AxVECAD_OCXLib._DVecadEvents_MouseMoveEventHandler(this.VeCAD_MouseMoveEvent);
            // 
            // editToolStrip
            // 
            this.editToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.editToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editPropertiesToolStripButton,
            this.eraseToolStripButton,
            this.editCopyToolStripButton,
            this.editMoveToolStripButton,
            this.editRotateToolStripButton,
            this.editScaleToolStripButton,
            this.editMirrorToolStripButton,
            this.editExplodeToolStripButton,
            this.editJoinToolStripButton,
            this.editTrimToolStripButton,
            this.editExtendToolStripButton});
            this.editToolStrip.Location = new System.Drawing.Point(0, 3);
            this.editToolStrip.Name = "editToolStrip";
            this.editToolStrip.Size = new System.Drawing.Size(24, 264);
            this.editToolStrip.TabIndex = 1;
            // 
            // editPropertiesToolStripButton
            // 
            this.editPropertiesToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.editPropertiesToolStripButton.Image = global::ArtCad.Properties.Resources.EditProperties;
            this.editPropertiesToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editPropertiesToolStripButton.Name = "editPropertiesToolStripButton";
            this.editPropertiesToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.editPropertiesToolStripButton.Text = "Properties";
            this.editPropertiesToolStripButton.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // eraseToolStripButton
            // 
            this.eraseToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.eraseToolStripButton.Image = global::ArtCad.Properties.Resources.EditErase;
            this.eraseToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.eraseToolStripButton.Name = "eraseToolStripButton";
            this.eraseToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.eraseToolStripButton.Text = "Erase";
            this.eraseToolStripButton.Click += new System.EventHandler(this.eraseToolStripMenuItem_Click);
            // 
            // editCopyToolStripButton
            // 
            this.editCopyToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.editCopyToolStripButton.Image = global::ArtCad.Properties.Resources.EditCopy;
            this.editCopyToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editCopyToolStripButton.Name = "editCopyToolStripButton";
            this.editCopyToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.editCopyToolStripButton.Text = "Copy";
            this.editCopyToolStripButton.Click += new System.EventHandler(this.copyObjectToolStripMenuItem_Click);
            // 
            // editMoveToolStripButton
            // 
            this.editMoveToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.editMoveToolStripButton.Image = global::ArtCad.Properties.Resources.EditMove;
            this.editMoveToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editMoveToolStripButton.Name = "editMoveToolStripButton";
            this.editMoveToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.editMoveToolStripButton.Text = "Displaces objects a specified distance in a specified direction";
            this.editMoveToolStripButton.Click += new System.EventHandler(this.moveToolStripMenuItem_Click);
            // 
            // editRotateToolStripButton
            // 
            this.editRotateToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.editRotateToolStripButton.Image = global::ArtCad.Properties.Resources.EditRotate;
            this.editRotateToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editRotateToolStripButton.Name = "editRotateToolStripButton";
            this.editRotateToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.editRotateToolStripButton.Text = "Rotates objects about a base point";
            this.editRotateToolStripButton.Click += new System.EventHandler(this.rotateToolStripMenuItem_Click);
            // 
            // editScaleToolStripButton
            // 
            this.editScaleToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.editScaleToolStripButton.Image = global::ArtCad.Properties.Resources.EditScale;
            this.editScaleToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editScaleToolStripButton.Name = "editScaleToolStripButton";
            this.editScaleToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.editScaleToolStripButton.Text = "Enlarges or reduces objects proportionally";
            this.editScaleToolStripButton.Click += new System.EventHandler(this.scaleToolStripMenuItem_Click);
            // 
            // editMirrorToolStripButton
            // 
            this.editMirrorToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.editMirrorToolStripButton.Image = global::ArtCad.Properties.Resources.EditMirror;
            this.editMirrorToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editMirrorToolStripButton.Name = "editMirrorToolStripButton";
            this.editMirrorToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.editMirrorToolStripButton.Text = "Mirror";
            this.editMirrorToolStripButton.Click += new System.EventHandler(this.mirrorToolStripMenuItem_Click);
            // 
            // editExplodeToolStripButton
            // 
            this.editExplodeToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.editExplodeToolStripButton.Image = global::ArtCad.Properties.Resources.EditExplode;
            this.editExplodeToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editExplodeToolStripButton.Name = "editExplodeToolStripButton";
            this.editExplodeToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.editExplodeToolStripButton.Text = "Explode to more simple objects";
            this.editExplodeToolStripButton.Click += new System.EventHandler(this.explodeToolStripMenuItem_Click);
            // 
            // editJoinToolStripButton
            // 
            this.editJoinToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.editJoinToolStripButton.Image = global::ArtCad.Properties.Resources.EditJoin;
            this.editJoinToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editJoinToolStripButton.Name = "editJoinToolStripButton";
            this.editJoinToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.editJoinToolStripButton.Text = "Join 2 objects to one";
            this.editJoinToolStripButton.Click += new System.EventHandler(this.joinToolStripMenuItem_Click);
            // 
            // editTrimToolStripButton
            // 
            this.editTrimToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.editTrimToolStripButton.Image = global::ArtCad.Properties.Resources.EditTrim;
            this.editTrimToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editTrimToolStripButton.Name = "editTrimToolStripButton";
            this.editTrimToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.editTrimToolStripButton.Text = "Trims objects at cutting edge defined by other objects";
            this.editTrimToolStripButton.Click += new System.EventHandler(this.trimToolStripMenuItem_Click);
            // 
            // editExtendToolStripButton
            // 
            this.editExtendToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.editExtendToolStripButton.Image = global::ArtCad.Properties.Resources.EditExtend;
            this.editExtendToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editExtendToolStripButton.Name = "editExtendToolStripButton";
            this.editExtendToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.editExtendToolStripButton.Text = "Extends an object to meet another object";
            this.editExtendToolStripButton.Click += new System.EventHandler(this.extentToolStripMenuItem_Click);
            // 
            // drawToolStrip
            // 
            this.drawToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.drawToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.drawPointToolStripButton,
            this.drawLineToolStripButton,
            this.drawXLineToolStripButton,
            this.drawMLineToolStripButton,
            this.drawPolylineToolStripButton,
            this.drawPolygonToolStripButton,
            this.drawRectangleToolStripButton,
            this.drawSplineToolStripButton,
            this.drawCircleCentreRadiusToolStripButton,
            this.drawEllipseToolStripButton,
            this.drawArc3PointsToolStripButton,
            this.insertImageToolStripButton,
            this.drawTextToolStripButton,
            this.insertBlockToolStripButton,
            this.drawMakeBlockToolStripButton,
            this.drawHatchToolStripButton});
            this.drawToolStrip.Location = new System.Drawing.Point(0, 267);
            this.drawToolStrip.Name = "drawToolStrip";
            this.drawToolStrip.Size = new System.Drawing.Size(24, 218);
            this.drawToolStrip.TabIndex = 0;
            // 
            // drawPointToolStripButton
            // 
            this.drawPointToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.drawPointToolStripButton.Image = global::ArtCad.Properties.Resources.DrawPoint;
            this.drawPointToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.drawPointToolStripButton.Name = "drawPointToolStripButton";
            this.drawPointToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.drawPointToolStripButton.Text = "Creates single point";
            this.drawPointToolStripButton.Click += new System.EventHandler(this.pointToolStripMenuItem_Click);
            // 
            // drawLineToolStripButton
            // 
            this.drawLineToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.drawLineToolStripButton.Image = global::ArtCad.Properties.Resources.DrawLine;
            this.drawLineToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.drawLineToolStripButton.Name = "drawLineToolStripButton";
            this.drawLineToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.drawLineToolStripButton.Text = "Creates straight line segments";
            this.drawLineToolStripButton.Click += new System.EventHandler(this.lineToolStripMenuItem_Click);
            // 
            // drawXLineToolStripButton
            // 
            this.drawXLineToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.drawXLineToolStripButton.Image = global::ArtCad.Properties.Resources.DrawXLine;
            this.drawXLineToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.drawXLineToolStripButton.Name = "drawXLineToolStripButton";
            this.drawXLineToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.drawXLineToolStripButton.Text = "Creates an infinite line";
            this.drawXLineToolStripButton.Click += new System.EventHandler(this.constructionLineToolStripMenuItem_Click);
            // 
            // drawMLineToolStripButton
            // 
            this.drawMLineToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.drawMLineToolStripButton.Image = global::ArtCad.Properties.Resources.DrawMLine;
            this.drawMLineToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.drawMLineToolStripButton.Name = "drawMLineToolStripButton";
            this.drawMLineToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.drawMLineToolStripButton.Text = "Creates multiline parallel lines";
            this.drawMLineToolStripButton.Visible = false;
            this.drawMLineToolStripButton.Click += new System.EventHandler(this.multilineToolStripMenuItem_Click);
            // 
            // drawPolylineToolStripButton
            // 
            this.drawPolylineToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.drawPolylineToolStripButton.Image = global::ArtCad.Properties.Resources.DrawPolyline;
            this.drawPolylineToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.drawPolylineToolStripButton.Name = "drawPolylineToolStripButton";
            this.drawPolylineToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.drawPolylineToolStripButton.Text = "Draw polyline";
            this.drawPolylineToolStripButton.Click += new System.EventHandler(this.polylineToolStripMenuItem_Click);
            // 
            // drawPolygonToolStripButton
            // 
            this.drawPolygonToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.drawPolygonToolStripButton.Image = global::ArtCad.Properties.Resources.DrawPolygon;
            this.drawPolygonToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.drawPolygonToolStripButton.Name = "drawPolygonToolStripButton";
            this.drawPolygonToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.drawPolygonToolStripButton.Text = "Creates polygon";
            this.drawPolygonToolStripButton.Click += new System.EventHandler(this.polygonToolStripMenuItem_Click);
            // 
            // drawRectangleToolStripButton
            // 
            this.drawRectangleToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.drawRectangleToolStripButton.Image = global::ArtCad.Properties.Resources.DrawRect;
            this.drawRectangleToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.drawRectangleToolStripButton.Name = "drawRectangleToolStripButton";
            this.drawRectangleToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.drawRectangleToolStripButton.Text = "Creates rectangle";
            this.drawRectangleToolStripButton.Click += new System.EventHandler(this.rectangleToolStripMenuItem_Click);
            // 
            // drawSplineToolStripButton
            // 
            this.drawSplineToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.drawSplineToolStripButton.Image = global::ArtCad.Properties.Resources.DrawSpline;
            this.drawSplineToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.drawSplineToolStripButton.Name = "drawSplineToolStripButton";
            this.drawSplineToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.drawSplineToolStripButton.Text = "Creates a spline curve";
            this.drawSplineToolStripButton.Click += new System.EventHandler(this.splineToolStripMenuItem_Click);
            // 
            // drawCircleCentreRadiusToolStripButton
            // 
            this.drawCircleCentreRadiusToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.drawCircleCentreRadiusToolStripButton.Image = global::ArtCad.Properties.Resources.DrawCircCr;
            this.drawCircleCentreRadiusToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.drawCircleCentreRadiusToolStripButton.Name = "drawCircleCentreRadiusToolStripButton";
            this.drawCircleCentreRadiusToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.drawCircleCentreRadiusToolStripButton.Text = "Circle by centre & radius";
            this.drawCircleCentreRadiusToolStripButton.Click += new System.EventHandler(this.centreRadiusToolStripMenuItem_Click);
            // 
            // drawEllipseToolStripButton
            // 
            this.drawEllipseToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.drawEllipseToolStripButton.Image = global::ArtCad.Properties.Resources.DrawEllipse;
            this.drawEllipseToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.drawEllipseToolStripButton.Name = "drawEllipseToolStripButton";
            this.drawEllipseToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.drawEllipseToolStripButton.Text = "Creates an ellipse";
            this.drawEllipseToolStripButton.Click += new System.EventHandler(this.ellipseToolStripMenuItem_Click);
            // 
            // drawArc3PointsToolStripButton
            // 
            this.drawArc3PointsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.drawArc3PointsToolStripButton.Image = global::ArtCad.Properties.Resources.DrawArc3P;
            this.drawArc3PointsToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.drawArc3PointsToolStripButton.Name = "drawArc3PointsToolStripButton";
            this.drawArc3PointsToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.drawArc3PointsToolStripButton.Text = "Creates an arc using 3 points";
            this.drawArc3PointsToolStripButton.Click += new System.EventHandler(this.arc3PointsToolStripMenuItem_Click);
            // 
            // insertImageToolStripButton
            // 
            this.insertImageToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.insertImageToolStripButton.Image = global::ArtCad.Properties.Resources.InsertImage;
            this.insertImageToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.insertImageToolStripButton.Name = "insertImageToolStripButton";
            this.insertImageToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.insertImageToolStripButton.Text = "Attaches a new image to the current drawing";
            this.insertImageToolStripButton.Click += new System.EventHandler(this.rasterImageToolStripMenuItem_Click);
            // 
            // drawTextToolStripButton
            // 
            this.drawTextToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.drawTextToolStripButton.Image = global::ArtCad.Properties.Resources.DrawText;
            this.drawTextToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.drawTextToolStripButton.Name = "drawTextToolStripButton";
            this.drawTextToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.drawTextToolStripButton.Text = "Creates text";
            this.drawTextToolStripButton.Click += new System.EventHandler(this.singleLineTextToolStripMenuItem_Click);
            // 
            // insertBlockToolStripButton
            // 
            this.insertBlockToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.insertBlockToolStripButton.Image = global::ArtCad.Properties.Resources.InsertBlock;
            this.insertBlockToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.insertBlockToolStripButton.Name = "insertBlockToolStripButton";
            this.insertBlockToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.insertBlockToolStripButton.Text = "Inserts a block";
            this.insertBlockToolStripButton.Click += new System.EventHandler(this.blockToolStripMenuItem_Click);
            // 
            // drawMakeBlockToolStripButton
            // 
            this.drawMakeBlockToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.drawMakeBlockToolStripButton.Image = global::ArtCad.Properties.Resources.DrawMakeBlock;
            this.drawMakeBlockToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.drawMakeBlockToolStripButton.Name = "drawMakeBlockToolStripButton";
            this.drawMakeBlockToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.drawMakeBlockToolStripButton.Text = "Creates a block definitions from objects you select";
            this.drawMakeBlockToolStripButton.Click += new System.EventHandler(this.createBlockToolStripMenuItem_Click);
            // 
            // drawHatchToolStripButton
            // 
            this.drawHatchToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.drawHatchToolStripButton.Image = global::ArtCad.Properties.Resources.DrawHatch;
            this.drawHatchToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.drawHatchToolStripButton.Name = "drawHatchToolStripButton";
            this.drawHatchToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.drawHatchToolStripButton.Text = "Fills an enclosed area or selected objects with a hatch";
            this.drawHatchToolStripButton.Click += new System.EventHandler(this.hatchToolStripMenuItem_Click);
            // 
            // smallMenuStrip
            // 
            this.smallMenuStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.smallMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItemSmall});
            this.smallMenuStrip.Location = new System.Drawing.Point(0, 49);
            this.smallMenuStrip.Name = "smallMenuStrip";
            this.smallMenuStrip.Size = new System.Drawing.Size(45, 24);
            this.smallMenuStrip.TabIndex = 14;
            this.smallMenuStrip.Text = "menuStrip1";
            this.smallMenuStrip.Visible = false;
            // 
            // fileToolStripMenuItemSmall
            // 
            this.fileToolStripMenuItemSmall.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.createShapesToolStripMenuItem,
            this.modifyShapesToolStripMenuItem,
            this.toolStripSeparator40});
            this.fileToolStripMenuItemSmall.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.fileToolStripMenuItemSmall.Name = "fileToolStripMenuItemSmall";
            this.fileToolStripMenuItemSmall.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItemSmall.Text = "&File";
            // 
            // createShapesToolStripMenuItem
            // 
            this.createShapesToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.createShapesToolStripMenuItem.MergeIndex = 3;
            this.createShapesToolStripMenuItem.Name = "createShapesToolStripMenuItem";
            this.createShapesToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.createShapesToolStripMenuItem.Text = "&Create Shapes...";
            this.createShapesToolStripMenuItem.Click += new System.EventHandler(this.createShapesToolStripMenuItem_Click);
            // 
            // modifyShapesToolStripMenuItem
            // 
            this.modifyShapesToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.modifyShapesToolStripMenuItem.MergeIndex = 4;
            this.modifyShapesToolStripMenuItem.Name = "modifyShapesToolStripMenuItem";
            this.modifyShapesToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.modifyShapesToolStripMenuItem.Text = "&Modify Shapes...";
            this.modifyShapesToolStripMenuItem.Click += new System.EventHandler(this.modifyShapesToolStripMenuItem_Click);
            // 
            // toolStripSeparator40
            // 
            this.toolStripSeparator40.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripSeparator40.MergeIndex = 5;
            this.toolStripSeparator40.Name = "toolStripSeparator40";
            this.toolStripSeparator40.Size = new System.Drawing.Size(158, 6);
            // 
            // objectPropertiesToolStrip
            // 
            this.objectPropertiesToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.objectPropertiesToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.layersToolStripButton,
            this.layersOrderToolStripButton,
            this.layersLabel,
            this.toolStripSeparator42,
            this.coloursLabel,
            this.toolStripSeparator43,
            this.lineTypesToolStripButton,
            this.linetypesLabel,
            this.toolStripSeparator44,
            this.lineWeightsToolStripButton,
            this.lineweightsLabel});
            this.objectPropertiesToolStrip.Location = new System.Drawing.Point(3, 49);
            this.objectPropertiesToolStrip.Name = "objectPropertiesToolStrip";
            this.objectPropertiesToolStrip.Size = new System.Drawing.Size(722, 26);
            this.objectPropertiesToolStrip.TabIndex = 11;
            this.objectPropertiesToolStrip.Text = "toolStrip1";
            // 
            // layersToolStripButton
            // 
            this.layersToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.layersToolStripButton.Image = global::ArtCad.Properties.Resources.Layers;
            this.layersToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.layersToolStripButton.Name = "layersToolStripButton";
            this.layersToolStripButton.Size = new System.Drawing.Size(23, 23);
            this.layersToolStripButton.Text = "Layers";
            this.layersToolStripButton.ToolTipText = "Layers";
            this.layersToolStripButton.Click += new System.EventHandler(this.layersToolStripMenuItem_Click);
            // 
            // layersOrderToolStripButton
            // 
            this.layersOrderToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.layersOrderToolStripButton.Image = global::ArtCad.Properties.Resources.LayersOrder;
            this.layersOrderToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.layersOrderToolStripButton.Name = "layersOrderToolStripButton";
            this.layersOrderToolStripButton.Size = new System.Drawing.Size(23, 23);
            this.layersOrderToolStripButton.Text = "Layers Order";
            this.layersOrderToolStripButton.Click += new System.EventHandler(this.layersOrderToolStripMenuItem_Click);
            // 
            // layersLabel
            // 
            this.layersLabel.AutoSize = false;
            this.layersLabel.Location = new System.Drawing.Point(55, 1);
            this.layersLabel.MinimumSize = new System.Drawing.Size(210, 23);
            this.layersLabel.Name = "layersLabel";
            this.layersLabel.Size = new System.Drawing.Size(210, 23);
            this.layersLabel.Text = "[Placeholder for VeCAD ComboBox]";
            // 
            // toolStripSeparator42
            // 
            this.toolStripSeparator42.Name = "toolStripSeparator42";
            this.toolStripSeparator42.Size = new System.Drawing.Size(6, 26);
            // 
            // coloursLabel
            // 
            this.coloursLabel.AutoSize = false;
            this.coloursLabel.Location = new System.Drawing.Point(271, 1);
            this.coloursLabel.MinimumSize = new System.Drawing.Size(100, 23);
            this.coloursLabel.Name = "coloursLabel";
            this.coloursLabel.Size = new System.Drawing.Size(100, 23);
            this.coloursLabel.Text = "[Placeholder for VeCAD ComboBox]";
            // 
            // toolStripSeparator43
            // 
            this.toolStripSeparator43.Name = "toolStripSeparator43";
            this.toolStripSeparator43.Size = new System.Drawing.Size(6, 26);
            // 
            // lineTypesToolStripButton
            // 
            this.lineTypesToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.lineTypesToolStripButton.Image = global::ArtCad.Properties.Resources.LineType;
            this.lineTypesToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.lineTypesToolStripButton.Name = "lineTypesToolStripButton";
            this.lineTypesToolStripButton.Size = new System.Drawing.Size(23, 23);
            this.lineTypesToolStripButton.Text = "Line Type";
            this.lineTypesToolStripButton.Click += new System.EventHandler(this.lineTypesToolStripMenuItem_Click);
            // 
            // linetypesLabel
            // 
            this.linetypesLabel.AutoSize = false;
            this.linetypesLabel.Location = new System.Drawing.Point(400, 1);
            this.linetypesLabel.MinimumSize = new System.Drawing.Size(180, 23);
            this.linetypesLabel.Name = "linetypesLabel";
            this.linetypesLabel.Size = new System.Drawing.Size(180, 23);
            this.linetypesLabel.Text = "[Placeholder for VeCAD ComboBox]";
            // 
            // toolStripSeparator44
            // 
            this.toolStripSeparator44.Name = "toolStripSeparator44";
            this.toolStripSeparator44.Size = new System.Drawing.Size(6, 26);
            // 
            // lineWeightsToolStripButton
            // 
            this.lineWeightsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.lineWeightsToolStripButton.Image = global::ArtCad.Properties.Resources.LineWeight;
            this.lineWeightsToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.lineWeightsToolStripButton.Name = "lineWeightsToolStripButton";
            this.lineWeightsToolStripButton.Size = new System.Drawing.Size(23, 23);
            this.lineWeightsToolStripButton.Text = "Line Weight";
            this.lineWeightsToolStripButton.Click += new System.EventHandler(this.lineWeightsToolStripMenuItem_Click);
            // 
            // lineweightsLabel
            // 
            this.lineweightsLabel.AutoSize = false;
            this.lineweightsLabel.Location = new System.Drawing.Point(609, 1);
            this.lineweightsLabel.MinimumSize = new System.Drawing.Size(110, 23);
            this.lineweightsLabel.Name = "lineweightsLabel";
            this.lineweightsLabel.Size = new System.Drawing.Size(110, 23);
            this.lineweightsLabel.Text = "[Placeholder for VeCAD ComboBox]";
            // 
            // dimensionToolStrip
            // 
            this.dimensionToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.dimensionToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.linearDimensionToolStripButton,
            this.alignedDimensionToolStripButton,
            this.ordinateDimensionToolStripButton,
            this.radiusDimensionToolStripButton,
            this.DiameterDimensionToolStripButton,
            this.AngularDimensionToolStripButton,
            this.toolStripSeparator45,
            this.quickLeaderToolStripButton,
            this.centreMarkToolStripButton,
            this.toolStripSeparator46,
            this.dimensionStylesLabel,
            this.dimensionStylesToolStripButton});
            this.dimensionToolStrip.Location = new System.Drawing.Point(3, 75);
            this.dimensionToolStrip.Name = "dimensionToolStrip";
            this.dimensionToolStrip.Size = new System.Drawing.Size(381, 26);
            this.dimensionToolStrip.TabIndex = 16;
            // 
            // linearDimensionToolStripButton
            // 
            this.linearDimensionToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.linearDimensionToolStripButton.Image = global::ArtCad.Properties.Resources.LinearDimension;
            this.linearDimensionToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.linearDimensionToolStripButton.Name = "linearDimensionToolStripButton";
            this.linearDimensionToolStripButton.Size = new System.Drawing.Size(23, 23);
            this.linearDimensionToolStripButton.Text = "Linear Dimension";
            this.linearDimensionToolStripButton.Click += new System.EventHandler(this.linearToolStripMenuItem_Click);
            // 
            // alignedDimensionToolStripButton
            // 
            this.alignedDimensionToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.alignedDimensionToolStripButton.Image = global::ArtCad.Properties.Resources.AlignedDimension;
            this.alignedDimensionToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.alignedDimensionToolStripButton.Name = "alignedDimensionToolStripButton";
            this.alignedDimensionToolStripButton.Size = new System.Drawing.Size(23, 23);
            this.alignedDimensionToolStripButton.Text = "Aligned Dimension";
            this.alignedDimensionToolStripButton.Click += new System.EventHandler(this.alignedToolStripMenuItem_Click);
            // 
            // ordinateDimensionToolStripButton
            // 
            this.ordinateDimensionToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ordinateDimensionToolStripButton.Image = global::ArtCad.Properties.Resources.OrdinateDimension;
            this.ordinateDimensionToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ordinateDimensionToolStripButton.Name = "ordinateDimensionToolStripButton";
            this.ordinateDimensionToolStripButton.Size = new System.Drawing.Size(23, 23);
            this.ordinateDimensionToolStripButton.Text = "Ordinate Dimension";
            this.ordinateDimensionToolStripButton.Click += new System.EventHandler(this.ordinateToolStripMenuItem_Click);
            // 
            // radiusDimensionToolStripButton
            // 
            this.radiusDimensionToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.radiusDimensionToolStripButton.Image = global::ArtCad.Properties.Resources.RadiusDimension;
            this.radiusDimensionToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.radiusDimensionToolStripButton.Name = "radiusDimensionToolStripButton";
            this.radiusDimensionToolStripButton.Size = new System.Drawing.Size(23, 23);
            this.radiusDimensionToolStripButton.Text = "Radius Dimension";
            this.radiusDimensionToolStripButton.ToolTipText = "Radius Dimension";
            this.radiusDimensionToolStripButton.Click += new System.EventHandler(this.radiusToolStripMenuItem_Click);
            // 
            // DiameterDimensionToolStripButton
            // 
            this.DiameterDimensionToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.DiameterDimensionToolStripButton.Image = global::ArtCad.Properties.Resources.DiameterDimension;
            this.DiameterDimensionToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.DiameterDimensionToolStripButton.Name = "DiameterDimensionToolStripButton";
            this.DiameterDimensionToolStripButton.Size = new System.Drawing.Size(23, 23);
            this.DiameterDimensionToolStripButton.Text = "Diameter Dimension";
            this.DiameterDimensionToolStripButton.Click += new System.EventHandler(this.diameterToolStripMenuItem_Click);
            // 
            // AngularDimensionToolStripButton
            // 
            this.AngularDimensionToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AngularDimensionToolStripButton.Image = global::ArtCad.Properties.Resources.AngularDimension;
            this.AngularDimensionToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AngularDimensionToolStripButton.Name = "AngularDimensionToolStripButton";
            this.AngularDimensionToolStripButton.Size = new System.Drawing.Size(23, 23);
            this.AngularDimensionToolStripButton.Text = "Angular Dimension";
            this.AngularDimensionToolStripButton.Click += new System.EventHandler(this.angularToolStripMenuItem_Click);
            // 
            // toolStripSeparator45
            // 
            this.toolStripSeparator45.Name = "toolStripSeparator45";
            this.toolStripSeparator45.Size = new System.Drawing.Size(6, 26);
            // 
            // quickLeaderToolStripButton
            // 
            this.quickLeaderToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.quickLeaderToolStripButton.Image = global::ArtCad.Properties.Resources.QuickLeader;
            this.quickLeaderToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.quickLeaderToolStripButton.Name = "quickLeaderToolStripButton";
            this.quickLeaderToolStripButton.Size = new System.Drawing.Size(23, 23);
            this.quickLeaderToolStripButton.Text = "Quick Leader";
            this.quickLeaderToolStripButton.Click += new System.EventHandler(this.leaderToolStripMenuItem_Click);
            // 
            // centreMarkToolStripButton
            // 
            this.centreMarkToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.centreMarkToolStripButton.Image = global::ArtCad.Properties.Resources.CentreMark;
            this.centreMarkToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.centreMarkToolStripButton.Name = "centreMarkToolStripButton";
            this.centreMarkToolStripButton.Size = new System.Drawing.Size(23, 23);
            this.centreMarkToolStripButton.Text = "Centre Mark";
            this.centreMarkToolStripButton.Click += new System.EventHandler(this.centreMarkToolStripMenuItem_Click);
            // 
            // toolStripSeparator46
            // 
            this.toolStripSeparator46.Name = "toolStripSeparator46";
            this.toolStripSeparator46.Size = new System.Drawing.Size(6, 26);
            // 
            // dimensionStylesLabel
            // 
            this.dimensionStylesLabel.AutoSize = false;
            this.dimensionStylesLabel.Location = new System.Drawing.Point(205, 1);
            this.dimensionStylesLabel.MinimumSize = new System.Drawing.Size(150, 23);
            this.dimensionStylesLabel.Name = "dimensionStylesLabel";
            this.dimensionStylesLabel.Size = new System.Drawing.Size(150, 23);
            this.dimensionStylesLabel.Text = "[Placeholder for VeCAD ComboBox]";
            // 
            // dimensionStylesToolStripButton
            // 
            this.dimensionStylesToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.dimensionStylesToolStripButton.Image = global::ArtCad.Properties.Resources.DimensionStyles;
            this.dimensionStylesToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.dimensionStylesToolStripButton.Name = "dimensionStylesToolStripButton";
            this.dimensionStylesToolStripButton.Size = new System.Drawing.Size(23, 23);
            this.dimensionStylesToolStripButton.Text = "Dimension Styles";
            this.dimensionStylesToolStripButton.Click += new System.EventHandler(this.stylesToolStripMenuItem_Click);
            // 
            // snapToolStrip
            // 
            this.snapToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.snapToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.endPointToolStripButton,
            this.midPointToolStripButton,
            this.centreToolStripButton,
            this.pointToolStripButton,
            this.intersectionToolStripButton,
            this.perpendicularToolStripButton,
            this.tangentToolStripButton,
            this.nearestToolStripButton,
            this.gripToolStripButton,
            this.snapClearToolStripButton,
            this.snapSettingsToolStripButton,
            this.toolStripSeparator2,
            this.polarTrackingToolStripButton,
            this.coordGridToolStripButton});
            this.snapToolStrip.Location = new System.Drawing.Point(3, 101);
            this.snapToolStrip.Name = "snapToolStrip";
            this.snapToolStrip.Size = new System.Drawing.Size(317, 25);
            this.snapToolStrip.TabIndex = 15;
            // 
            // endPointToolStripButton
            // 
            this.endPointToolStripButton.CheckOnClick = true;
            this.endPointToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.endPointToolStripButton.Image = global::ArtCad.Properties.Resources.EndPoint;
            this.endPointToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.endPointToolStripButton.Name = "endPointToolStripButton";
            this.endPointToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.endPointToolStripButton.Text = "Snap to Endpoint";
            this.endPointToolStripButton.CheckedChanged += new System.EventHandler(this.endPointToolStripButton_CheckedChanged);
            // 
            // midPointToolStripButton
            // 
            this.midPointToolStripButton.CheckOnClick = true;
            this.midPointToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.midPointToolStripButton.Image = global::ArtCad.Properties.Resources.MidPoint;
            this.midPointToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.midPointToolStripButton.Name = "midPointToolStripButton";
            this.midPointToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.midPointToolStripButton.Text = "Snap to Midpoint";
            this.midPointToolStripButton.CheckedChanged += new System.EventHandler(this.midPointToolStripButton_CheckedChanged);
            // 
            // centreToolStripButton
            // 
            this.centreToolStripButton.CheckOnClick = true;
            this.centreToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.centreToolStripButton.Image = global::ArtCad.Properties.Resources.CentrePoint;
            this.centreToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.centreToolStripButton.Name = "centreToolStripButton";
            this.centreToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.centreToolStripButton.Text = "Snap to Centre";
            this.centreToolStripButton.CheckedChanged += new System.EventHandler(this.centreToolStripButton_CheckedChanged);
            // 
            // pointToolStripButton
            // 
            this.pointToolStripButton.CheckOnClick = true;
            this.pointToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.pointToolStripButton.Image = global::ArtCad.Properties.Resources.Point;
            this.pointToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.pointToolStripButton.Name = "pointToolStripButton";
            this.pointToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.pointToolStripButton.Text = "Snap to Point";
            this.pointToolStripButton.CheckedChanged += new System.EventHandler(this.pointToolStripButton_CheckedChanged);
            // 
            // intersectionToolStripButton
            // 
            this.intersectionToolStripButton.CheckOnClick = true;
            this.intersectionToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.intersectionToolStripButton.Image = global::ArtCad.Properties.Resources.Intersection;
            this.intersectionToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.intersectionToolStripButton.Name = "intersectionToolStripButton";
            this.intersectionToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.intersectionToolStripButton.Text = "Snap to Intersection";
            this.intersectionToolStripButton.CheckedChanged += new System.EventHandler(this.intersectionToolStripButton_CheckedChanged);
            // 
            // perpendicularToolStripButton
            // 
            this.perpendicularToolStripButton.CheckOnClick = true;
            this.perpendicularToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.perpendicularToolStripButton.Image = global::ArtCad.Properties.Resources.Perpendicular;
            this.perpendicularToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.perpendicularToolStripButton.Name = "perpendicularToolStripButton";
            this.perpendicularToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.perpendicularToolStripButton.Text = "Snap to Perpendicular";
            this.perpendicularToolStripButton.CheckedChanged += new System.EventHandler(this.perpendicularToolStripButton_CheckedChanged);
            // 
            // tangentToolStripButton
            // 
            this.tangentToolStripButton.CheckOnClick = true;
            this.tangentToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tangentToolStripButton.Image = global::ArtCad.Properties.Resources.Tangent;
            this.tangentToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tangentToolStripButton.Name = "tangentToolStripButton";
            this.tangentToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.tangentToolStripButton.Text = "Snap to Tangent";
            this.tangentToolStripButton.CheckedChanged += new System.EventHandler(this.tangentToolStripButton_CheckedChanged);
            // 
            // nearestToolStripButton
            // 
            this.nearestToolStripButton.CheckOnClick = true;
            this.nearestToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.nearestToolStripButton.Image = global::ArtCad.Properties.Resources.Nearest;
            this.nearestToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.nearestToolStripButton.Name = "nearestToolStripButton";
            this.nearestToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.nearestToolStripButton.Text = "Snap to Nearest";
            this.nearestToolStripButton.CheckedChanged += new System.EventHandler(this.nearestToolStripButton_CheckedChanged);
            // 
            // gripToolStripButton
            // 
            this.gripToolStripButton.CheckOnClick = true;
            this.gripToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.gripToolStripButton.Image = global::ArtCad.Properties.Resources.Grip;
            this.gripToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.gripToolStripButton.Name = "gripToolStripButton";
            this.gripToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.gripToolStripButton.Text = "Snap to Grip";
            this.gripToolStripButton.CheckedChanged += new System.EventHandler(this.gripToolStripButton_CheckedChanged);
            // 
            // snapClearToolStripButton
            // 
            this.snapClearToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.snapClearToolStripButton.Image = global::ArtCad.Properties.Resources.SnapClear;
            this.snapClearToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.snapClearToolStripButton.Name = "snapClearToolStripButton";
            this.snapClearToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.snapClearToolStripButton.Text = "Snap to None";
            this.snapClearToolStripButton.Click += new System.EventHandler(this.clearAllToolStripMenuItem_Click);
            // 
            // snapSettingsToolStripButton
            // 
            this.snapSettingsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.snapSettingsToolStripButton.Image = global::ArtCad.Properties.Resources.SnapSettings;
            this.snapSettingsToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.snapSettingsToolStripButton.Name = "snapSettingsToolStripButton";
            this.snapSettingsToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.snapSettingsToolStripButton.Text = "Object Snap Settings";
            this.snapSettingsToolStripButton.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // polarTrackingToolStripButton
            // 
            this.polarTrackingToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.polarTrackingToolStripButton.Image = global::ArtCad.Properties.Resources.PolarTracking;
            this.polarTrackingToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.polarTrackingToolStripButton.Name = "polarTrackingToolStripButton";
            this.polarTrackingToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.polarTrackingToolStripButton.Text = "Polar Tracking";
            this.polarTrackingToolStripButton.Click += new System.EventHandler(this.polarTrackingToolStripMenuItem_Click);
            // 
            // coordGridToolStripButton
            // 
            this.coordGridToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.coordGridToolStripButton.Image = global::ArtCad.Properties.Resources.CoordGrid;
            this.coordGridToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.coordGridToolStripButton.Name = "coordGridToolStripButton";
            this.coordGridToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.coordGridToolStripButton.Text = "Coordinate Grid";
            this.coordGridToolStripButton.Click += new System.EventHandler(this.gridToolStripMenuItem_Click);
            // 
            // mouseCoordinateUpdateTimer
            // 
            this.mouseCoordinateUpdateTimer.Interval = 300;
            this.mouseCoordinateUpdateTimer.Tick += new System.EventHandler(this.mouseCoordinateUpdateTimer_Tick);
            // 
            // FormArtCad
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1147, 695);
            this.Controls.Add(this.mainContainer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.smallMenuStrip;
            this.Name = "FormArtCad";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ArtCad";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormArtCad_FormClosing);
            this.Load += new System.EventHandler(this.FormArtCad_Load);
            this.Shown += new System.EventHandler(this.FormArtCad_Shown);
            this.mainMenuStripLarge.ResumeLayout(false);
            this.mainMenuStripLarge.PerformLayout();
            this.standardToolStrip.ResumeLayout(false);
            this.standardToolStrip.PerformLayout();
            this.mainContainer.BottomToolStripPanel.ResumeLayout(false);
            this.mainContainer.BottomToolStripPanel.PerformLayout();
            this.mainContainer.ContentPanel.ResumeLayout(false);
            this.mainContainer.LeftToolStripPanel.ResumeLayout(false);
            this.mainContainer.LeftToolStripPanel.PerformLayout();
            this.mainContainer.TopToolStripPanel.ResumeLayout(false);
            this.mainContainer.TopToolStripPanel.PerformLayout();
            this.mainContainer.ResumeLayout(false);
            this.mainContainer.PerformLayout();
            this.acceptToolStrip.ResumeLayout(false);
            this.acceptToolStrip.PerformLayout();
            this.mainStatusStrip.ResumeLayout(false);
            this.mainStatusStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Ribbon)).EndInit();
            this.Ribbon.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ribbonPageDrawing)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.VeCAD)).EndInit();
            this.editToolStrip.ResumeLayout(false);
            this.editToolStrip.PerformLayout();
            this.drawToolStrip.ResumeLayout(false);
            this.drawToolStrip.PerformLayout();
            this.smallMenuStrip.ResumeLayout(false);
            this.smallMenuStrip.PerformLayout();
            this.objectPropertiesToolStrip.ResumeLayout(false);
            this.objectPropertiesToolStrip.PerformLayout();
            this.dimensionToolStrip.ResumeLayout(false);
            this.dimensionToolStrip.PerformLayout();
            this.snapToolStrip.ResumeLayout(false);
            this.snapToolStrip.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
