using SellaNex;
using LanmeNo;

// Must run before the form is created so its settings apply to it.
ApplicationConfiguration.Initialize();

var form = new InstallerForm();
Application.Run(form);
