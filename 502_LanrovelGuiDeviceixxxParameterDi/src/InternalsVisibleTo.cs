// The ixxx diagnosis dialogs (118) read this part's Resource texts, as the first commit's diagnostic terminal control does.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Lanrovel.Gui.Deviceixxx.DiagnosisDialogs")]
