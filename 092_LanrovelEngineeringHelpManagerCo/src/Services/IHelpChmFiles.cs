using System;
using System.Linq;
using Lanrovel.Engineering.HelpManager.Contracts.Model;
using System.Windows.Forms;

namespace Lanrovel.Engineering.HelpManager.Contracts.Services
{
    /// <summary>
    /// CLSCompliant(false) marks the interface as not guaranteed usable from every .NET language.
    /// </summary>
    [Service()]
    [CLSCompliant(false)]
    public interface IHelpChmFiles
    {
        /// <summary>
        /// This property is set by the parameter manager device management at runtime.
        /// </summary>
        /// <param name="productName">Name of invoked Product</param>
        void SetProductNameForHelp(string productName);
        /// <summary>
        /// Setter paired with GetProductUsesParameterHintFeature; the getter returns the last value
        /// set here.
        /// </summary>
        void SetProductUsesParameterHintFeature(bool usesParameterHint);

        /// <summary>
        /// This parameter is returned from FileContainer to help manager.
        /// </summary>
        string GetProductNameForHelp();
        /// <summary>
        /// This parameter is returned from FileContainer to help manager.
        /// </summary>
        bool GetProductUsesParameterHintFeature();

        /// <summary>
        /// Check whether main help exists in collection of all chm files
        /// </summary>
        bool MainHelpFileExists();

        /// <summary>
        /// Check whether the product help exists in collection of all chm files
        /// </summary>
        bool ProductHelpFileExists();
        /// <summary>
        /// The precision value controls which help levels are searched, from common module help up
        /// to main help.
        /// </summary>
        bool HelpFileExists(IHelpProvider helpProvider, HelpFileSearchPrecision helpFileSearchPrecision);

        bool ShowMainHelp();

        bool ShowProductHelp();

        bool ShowIndexHelp(string keyword);


        bool ShowSimpleHelp(string helpFile);


        /// <summary>
        /// The context picks which help file the topic number is looked up in.
        /// </summary>
        bool ShowTopicIdHelp(int topicId, HelpTargetContext helpTargetContext);


        bool ShowSimpleTopicIdHelp(int topicId, string helpFile);

        bool ShowSimpleTopicHelp(string topic, string helpFile);

        /// <summary>
        /// Takes two parallel arrays of topics and help files.
        /// </summary>
        bool ShowSimpleTopicHelp(string[] topics, string[] helpFiles);

        bool CheckHelpTopicExists(string searchValue, string helpFileName);

        /// <summary>
        /// Methode to search and show chm-help
        /// </summary>
        bool ShowHelp(string encodedTypeDevice, string encodedTypeDeviceModule, string topicId, string keyword, string techApplicationId); 
        /// <summary>
        /// Shorter overload taking a device library type and a topic id as a string.
        /// </summary>
        bool ShowHelp(string encodedTypeDeviceLib, string topicId);
        bool ShowHelp(IHelpProvider helpProvider);
        /// <summary>
        /// Passes an explicit target context instead of leaving it to the provider.
        /// </summary>
        bool ShowHelp(IHelpProvider helpProvider, HelpTargetContext helpTargetContext);

        /// <summary>
        /// Overloads for user controls and for forms; both need System.Windows.Forms.
        /// </summary>
        bool ShowDialogHelp(UserControl control, IHelpProvider helpProvider);
        bool ShowDialogHelp(Form form, IHelpProvider helpProvider);
    }
}
