// Stand-in for the phone: starts the app's MainActivity on the Android host stand-in, prints what
// the screen shows, and takes what the user does from its input, one line each:
//   set <property> <value>   type into the page (sets a property of the page's view model)
//   tap <command>            tap what runs the page's command
//   answer <button>          the button the next alert or action sheet is answered with
//   photo <file>             the image the next photo pick or shot gives
//   scan <code>              the code the camera reads at the next scan
//   deny <permission>        refuse a permission (Camera, StorageWrite, CalendarWrite, ...)
//   click                    click the next notification
using System;
using System.IO;
using System.Windows.Input;
using Headless;
using LorviTixApp.Droid;

if (args.Length == 2 && args[0] == "--data")
    Phone.DataFolder = Path.GetFullPath(args[1]);
Phone.Start<MainActivity>();

string line;
while ((line = Console.ReadLine()) != null)
{
    var parts = line.Trim().Split(' ', 3);
    try
    {
        switch (parts[0])
        {
            case "set":
                Phone.Run(() =>
                {
                    var viewModel = Phone.CurrentPage.BindingContext;
                    viewModel.GetType().GetProperty(parts[1]).SetValue(viewModel, parts.Length > 2 ? parts[2] : "");
                });
                break;
            case "tap":
                Phone.Run(() =>
                {
                    var viewModel = Phone.CurrentPage.BindingContext;
                    ((ICommand)viewModel.GetType().GetProperty(parts[1]).GetValue(viewModel)).Execute(parts.Length > 2 ? parts[2] : null);
                });
                break;
            case "answer":
                Driver.Answers.Enqueue(line.Trim().Substring(7));
                break;
            case "photo":
                Driver.Photos.Enqueue(parts[1]);
                break;
            case "scan":
                Driver.Scans.Enqueue(line.Trim().Substring(5));
                break;
            case "deny":
                lock (Driver.DeniedPermissions)
                    Driver.DeniedPermissions.Add(parts[1]);
                break;
            case "click":
                Driver.ClickNextNotification = true;
                break;
            default:
                Driver.Show($"[phone] unknown input: {line}");
                break;
        }
    }
    catch (Exception ex)
    {
        Driver.Show($"[phone] {line}: {ex.Message}");
    }
}
Phone.Stop();
