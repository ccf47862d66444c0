/*
 * Forms the shared base of the safety tests. Subclasses fill the protected descriptive fields in
 * their constructors and then call Initialize, which decides availability, prepares a per-function
 * output folder with a FunctionData.xml file, and sets the starting selection. Test status is kept
 * in that XML file through FunctionDataXmlManager. UpdateTestStatus writes the new status into the
 * same folder along with a .gdc file, plus an oscillogram and screenshot for oscilloscope-based
 * tests. Selection and validation flags combine the test's availability with the owning function's
 * IsUsed and MustBeValidated flags.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyHint;
using System;
using System.Collections.Generic;
using System.IO;


namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
	public abstract class BaseSafetyTest : ISafetyTest
	{
		protected ISafetyParameterValueStorage parameterValueStorage;
		private ISafetyFunction safetyFunction;
		protected IToolBase toolBase;
		/// <summary>
		/// Output folder of the active device joined with the function's variable name, or the
		/// output folder itself when that name is null.
		/// </summary>
		private string functionFolderPath;
		private string functionDataXmlPath;
		protected int testIndex;
		protected bool isTestAvailable;
		protected bool isTestSelected;
		protected bool isOscilloscopeBasedTest;
		protected string testNo;
		protected string functionNameForDialog;
		protected string functionNameForVariable;
		protected string test;
		protected string variant;
		protected string testNameForDialog;
		protected string testNameForVariable;
		protected List<ISettingParameter> requiredParameterSettingsForOscilloscope;
		protected string additionalDescription;
		protected string bitmapName;
		protected string barDisplayVariable;
		/// <summary>
		/// Nullable; subclasses that never set it report null.
		/// </summary>
		protected int? sBusControlBit;
		protected string invOfChannelFour;
		protected string oscilloscopeTemplateFileName;
		protected byte[] tosFile;
		protected HintData hintData;
		protected bool isManualMovementEnabled;
		protected bool isDashLegendPresent;
        
        private FunctionDataXmlManager functionDataXmlManager;
        
		protected BaseSafetyTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
		{
			this.toolBase = toolBase;
			this.safetyFunction = safetyFunction;
			this.parameterValueStorage = parameterValueStorage;
			isOscilloscopeBasedTest = true;
            isManualMovementEnabled = true;
			// The path is fixed at construction, so the folder and data file follow the output
			// folder reported at this point.
			this.functionFolderPath = Path.Combine(toolBase.FrameSafetyValidationFactory.CreateSafetyValidation().ActiveDeviceSafetyValidationOutputFolderPath, safetyFunction.FunctionNameForVariable ?? "");

			functionDataXmlPath = Path.Combine(this.functionFolderPath, "FunctionData.xml");
			functionDataXmlManager = new FunctionDataXmlManager(toolBase, functionDataXmlPath, safetyFunction.MustBeValidated);
                                             
		}
		
		/// <summary>
		/// Subclasses must assign hintData here, since HintData returns that field right after
		/// calling this.
		/// </summary>
		public abstract void CalculateHintData(object paramterResult, string parameterId);

		public int TestIndex { 
			
			get{return testIndex;}
		}

		public bool IsTestAvailable {
			
			get{return isTestAvailable;}
		}

		protected abstract void EvaluateTestAvailability();



		public string GetResolvedHintText(string hintText)
		{
			var hintPlaceholderResolver = new HintPlaceholderResolver(this.toolBase, this.parameterValueStorage);
			return hintPlaceholderResolver.GetResolvedValue(hintText);
		}

		public INumber GetAbsoluteValue(INumber number)
		{
			// Negates values below zero, so -5 gives 5 while 0 and 5 are returned unchanged.
			return number.IsLessThan(0) ? number.Mul(-1) : number;
		}

		public HintData HintData(object parameterResult, string parameterId)
		{
            // Recomputed on every call, so the returned hint reflects the latest parameter result.
            this.CalculateHintData(parameterResult, parameterId);
            return this.hintData;
		}

		public bool IsManualMovementEnabled
		{
			get { return isManualMovementEnabled; }
		}

		

		public string TestNo
		{
			get { return this.testNo; }
		}

		public string FunctionNameForDialog
		{
			get { return this.functionNameForDialog; }
		}

		public string FunctionNameForVariable
		{
			get { return this.functionNameForVariable; }
		}

		public string Test
		{
			get { return this.test; }
		}

		public string Variant
		{
			get { return this.variant; }
		}

		public string TestNameForDialog
		{
			get { return this.testNameForDialog; }
		}

		public string TestNameForVariable
		{
			get { return this.testNameForVariable; }
		}

		public List<ISettingParameter> RequiredParameterSettingsForOscilloscope
		{
			get { return this.requiredParameterSettingsForOscilloscope; }
		}

		public string BitmapName
		{
			get { return this.bitmapName; }
		}

		public string AdditionalDescription
		{
			get { return this.additionalDescription; }
		}

		public string BarDisplayVariable
		{
			get { return this.barDisplayVariable; }
		}

		public int? SBusControlBit
		{
			get { return this.sBusControlBit; }
		}

		public string InvOfChannelFour
		{
			get { return this.invOfChannelFour; }
		}

		public string OscilloscopeTemplateFileName
		{
			get { return this.oscilloscopeTemplateFileName; }
		}

		public virtual bool IsTestSelectable
		{
			// A test can be picked only when it is available and its function is either used or
			// must be validated.
			get { return this.IsTestAvailable && (this.safetyFunction.IsUsed || safetyFunction.MustBeValidated); }
		}

		public virtual bool IsTestMustBeValidated
		{
			get
			{
				return this.safetyFunction.MustBeValidated && IsTestAvailable;
			}
		}

		public TestStatus TestStatus
		{
			get
			{
				// An unused function always reports NotExecuted, whatever its data file holds.
				if (!this.safetyFunction.IsUsed) return TestStatus.NotExecuted;
				return this.functionDataXmlManager.GetTestStatus(this.testNameForVariable);
			}
		}

		public bool IsTestSelected
		{
			get
			{
                return isTestSelected;
            }
			set
			{
                isTestSelected =value;
            }
        }

		public bool IsTestNotValidatedYet{
            // True only for available tests of a must-validate function whose status is still
            // NotExecuted, which includes every such test of an unused function.
            get { return IsTestMustBeValidated && TestStatus == TestStatus.NotExecuted; }
        }

		public bool IsOscilloscopeBasedTest
		{
			get { return isOscilloscopeBasedTest; }
		}
        
        /// <summary>
        /// Must run after the subclass has set testNameForVariable and its other fields, which is
        /// why subclass constructors call it last instead of the base constructor calling it.
        /// </summary>
        protected void Initialize()
        {
			// Runs first because IsTestMustBeValidated below reads isTestAvailable.
			this.EvaluateTestAvailability();
			
			if (this.safetyFunction.IsUsed)
			{
				try
				{
					if (!Directory.Exists(this.functionFolderPath))
					{
						Directory.CreateDirectory(this.functionFolderPath);
					}

				}
				catch (Exception e)
				{
					// A folder creation failure is shown to the user and not rethrown, so
					// construction continues.
					this.toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(e.Message);
				}
				if (!File.Exists(functionDataXmlPath))
				{
					this.functionDataXmlManager.CreateFunctionData();
				}
				// Makes sure the test has an entry even when the data file already existed.
				this.functionDataXmlManager.CreateTestEntryIfNot(testNameForVariable);
			}
			// Tests that need no validation start deselected; required ones start selected only
			// while still NotExecuted.
			if (IsTestMustBeValidated)
			{
				// always test the selected test to start with
				IsTestSelected = TestStatus == TestStatus.NotExecuted;
				return;
			}
			IsTestSelected = false;
        }

        public void UpdateTestStatus(TestStatus testStatus)
		{
			
			try
			{
				// Deselects the test before any file work, so it stays deselected even if a later
				// step throws.
				this.IsTestSelected = false;
				if (!Directory.Exists(this.functionFolderPath))
				{
					Directory.CreateDirectory(this.functionFolderPath);
				}
				this.functionDataXmlManager.UpdateTestStatus(this.testNameForVariable, testStatus);
				string gdcFullFileName;
				string losFullFileName;
				var screenShotFileName = Path.Combine(this.functionFolderPath, this.TestNameForVariable + ".png");

                // Every status other than Passed takes the NOK names; the .los name carries a
                // timestamp in yyyy-MM-dd HH-mm-ss form, so each run gets its own oscillogram
                // file, while the .gdc name depends only on the function and outcome.
                if (testStatus == TestStatus.Passed) {
					// File names for TST=OK
					gdcFullFileName = Path.Combine(this.functionFolderPath, this.safetyFunction.FunctionNameForVariable + " OK.gdc");
					losFullFileName = Path.Combine(this.functionFolderPath, $"{this.TestNameForVariable} {DateTime.Now:yyyy-MM-dd HH-mm-ss} OK.los");
				}
                    
				else {
					// File names for TST=NOK
					gdcFullFileName = Path.Combine(this.functionFolderPath, this.safetyFunction.FunctionNameForVariable + " NOK.gdc");
					losFullFileName = Path.Combine(this.functionFolderPath, $"{this.TestNameForVariable} {DateTime.Now:yyyy-MM-dd HH-mm-ss} NOK.los");
                }

				var gdcFile =new FileInfo(gdcFullFileName);
				// Writes the function's parameters from the EPC file into the .gdc file for this
				// outcome.
				this.toolBase.FrameSafetyValidationFactory.CreateSafetyValidation().CreateGdcFileForParametersInEpcFile(this.safetyFunction.FunctionParametersFromEpcFile,
					this.toolBase.ContextObject,
					gdcFile);

				// Tests with isOscilloscopeBasedTest false skip this block; inside it, a
				// non-passing result deletes an existing screenshot so only a passing run leaves
				// one.
				if (this.isOscilloscopeBasedTest)
				{
					//SAVE OSCILLOGRAM
					var osciGram = this.toolBase.Oscillograms.Find<IOnlineOscillogram>();
					// Writes the .los file only when an online oscillogram exists.
					if (osciGram != null)
					{
						this.toolBase.ModelFactory.GetOscillogramFileWriter(this.toolBase).Write(osciGram, losFullFileName);
					}
					// save image when successful
					if (testStatus == TestStatus.Passed)
						this.toolBase.ViewFactory.CreateOsciGraphManager(this.toolBase).SaveOscilloscopeAsBitmap(screenShotFileName);
					else if(File.Exists(screenShotFileName))
						File.Delete(screenShotFileName);
				}
			}
			catch (Exception e)
			{
				// Any failure skips the remaining steps and is shown as an error instead of being
				// thrown, so a status already written to the XML file stays.
				this.toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(e.Message);
			}
		}

		public byte[] TosFile
		{
			get
			{
				return tosFile;
			}
		}

		public ISafetyFunction SafetyFunction
		{
			get
			{
				return safetyFunction;
			}
		}

        public bool IsDashLegendPresent
        {
            get { return isDashLegendPresent; }
        }
	}
}
