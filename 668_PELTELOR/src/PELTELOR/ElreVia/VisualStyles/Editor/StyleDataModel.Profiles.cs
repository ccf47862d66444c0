/*
 * Checks a style model against its own field rules and, for a complete style, against a
 * visualization profile. Validate gathers the messages of every single-value and per-entry check.
 * It then adds one message for each entry that the profile's element types require but that the
 * model lacks or holds with another type. It returns true only when no message was produced.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualStyles.Resources;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
	// The checks of StyleDataModel against a visualization profile (its required style entries come
	// from the visual element repository of 664/665); moved here from StyleModel.cs unchanged.
	public partial class StyleDataModel
	{
		internal bool Validate(IRepositoryProfile optProfile, out IEnumerable<ValidationMessage> msgs)
		{
			List<ValidationMessage> ret = new List<ValidationMessage>();
			AddCheck(ret, CheckNameValid);
			AddCheck(ret, CheckCompanyValid);
			AddCheck(ret, CheckVersionValid);
			AddCheck(ret, CheckBaseDisplayNameValid);
			AddChecks(ret, CheckDuplicateNames);
			AddChecks(ret, CheckValidArbitraryTypeValues);
			AddChecks(ret, CheckValidImagePaths);
			// Partial styles, and calls without a profile, skip the required-entry check.
			if (optProfile != null && !_partial)
			{
				CheckForMissingRequiredEntries(ret, optProfile);
			}
			msgs = ret;
			return ret.Count == 0;
		}

		private void CheckForMissingRequiredEntries(List<ValidationMessage> ret, IRepositoryProfile optProfile)
		{
			// Required names are keyed case-sensitively; when two element types require the same
			// name, the type from the later one is kept.
			Dictionary<string, VisualizationStyleEntryType> requiredEntries = new Dictionary<string, VisualizationStyleEntryType>();
			foreach (IVisualElementIdentification ident in optProfile.Content.Elements)
			{
				// Element identifications that are not IVisualElementIdentification5 add no
				// requirements.
				IVisualElementIdentification5 ident2 = ident as IVisualElementIdentification5;
				if (ident2 != null)
				{
					StyleEntriesVisualElementAttributesEvaluator eval = new StyleEntriesVisualElementAttributesEvaluator();
					eval.Initialize(ident2);
					foreach (IReferencedStyleEntry reqEntry in eval.AllRequiredStyleEntries())
					{
						requiredEntries[reqEntry.StyleEntryName] = reqEntry.Type;
					}
				}
			}
			// The model's own names are keyed case-insensitively, so a required "FillColor" is
			// found in an entry named "fillcolor".
			Dictionary<string, VisualizationStyleEntryType> allEntries = new Dictionary<string, VisualizationStyleEntryType>(StringComparer.OrdinalIgnoreCase);
			foreach (StyleDataEntry entry in _lstEntries)
			{
				allEntries[entry.Name] = entry.Type;
			}
			foreach (KeyValuePair<string, VisualizationStyleEntryType> reqEntry in requiredEntries)
			{
				VisualizationStyleEntryType type;
				if (allEntries.TryGetValue(reqEntry.Key, out type))
				{
					// This compares enum values, so alias names such as DINT and Integer count as
					// the same type.
					if (type != reqEntry.Value)
					{
						ret.Add(new ValidationMessage(string.Format(CultureInfo.CurrentCulture, Strings.RequiredStyleEntryInvalidType, reqEntry.Key, reqEntry.Value, type), null));
					}
				}
				else
				{
					ret.Add(new ValidationMessage(string.Format(CultureInfo.CurrentCulture, Strings.RequiredStyleEntryNotAvailable, reqEntry.Key), null));
				}
			}
		}
	}
}
