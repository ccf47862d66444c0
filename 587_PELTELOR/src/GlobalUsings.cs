// The two halves of the ladder editor, PELTELOR.ELREVIA.LadderEditor and _3S.ELREVIA.LadderEditor, are one
// assembly and name each other's types without using lines.
// The diff viewer contracts of 452 (_3S.ElreVia.ProjectCompare), named without a using line as 437 names them.
// The navigator contracts of 168 (_3S.ElreVia.NavigatorControl), named beside 594's PELTELOR.ElreVia.NavigatorControl as 594 names them.
global using _3S.ELREVIA.LadderEditor.Compare;
global using _3S.ElreVia.ProjectCompare;
global using _3S.ElreVia.NavigatorControl;
global using _3S.ELREVIA.LadderEditor.Paint;
global using _3S.ELREVIA.LadderEditor.Editing.Toolbox;
global using _3S.ELREVIA.LadderEditor.Monitoring;
global using _3S.ELREVIA.LadderEditor.Indication;
global using _3S.ELREVIA.LadderEditor.Editing;
global using _3S.ELREVIA.LadderEditor.Printing;
global using PELTELOR.ELREVIA.LadderEditor.Monitoring;
global using PELTELOR.ELREVIA.LadderEditor.Paint;
global using PELTELOR.ELREVIA.LadderEditor.Controls;
global using PELTELOR.ELREVIA.LadderEditor.Indication;
global using PELTELOR.ELREVIA.LadderEditor.Editing;
// The _3S half names the PELTELOR half's editor-wide classes without a using line.
global using Resource = PELTELOR.ELREVIA.LadderEditor.Resource;
global using APEnvironment = PELTELOR.ELREVIA.LadderEditor.APEnvironment;
global using Common = PELTELOR.ELREVIA.LadderEditor.Common;
global using LadderCommandCategory = PELTELOR.ELREVIA.LadderEditor.LadderCommandCategory;
global using OnlineOptionsHelper = PELTELOR.ELREVIA.LadderEditor.OnlineOptionsHelper;
