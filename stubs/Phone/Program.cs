// Stand-in for the phone: starts the app's MainActivity on the Android host stand-in, prints what
// the screen shows, and takes what the user does from its input, one line each:
//   set <property> <value>   type into the page (sets a property of the page's view model)
//   tap <command> [item]     tap what runs a command of the page (or of the menu beside it), on the
//                            item of its lists that shows this text
//   back                     press the back key
//   viewer                   press the action button of the photo viewer
//   wait <seconds>           let this much time pass for the phone's timers
//   answer <button>          the button the next alert or action sheet is answered with
//   photo <file>             the image the next photo pick or shot gives
//   scan <code>              the code the camera reads at the next scan
//   deny <permission>        refuse a permission (Camera, StorageWrite, CalendarWrite, ...)
//   click                    click the next notification
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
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
                    var property = viewModel.GetType().GetProperty(parts[1]);
                    property.SetValue(viewModel, Convert.ChangeType(parts.Length > 2 ? parts[2] : "", property.PropertyType));
                });
                break;
            case "tap":
                Phone.Run(() =>
                {
                    // The page shown first, then the others on the screen, such as the menu.
                    var viewModels = Phone.Pages.Reverse().Select(p => p.BindingContext).Where(v => v?.GetType().GetProperty(parts[1]) != null).ToList();
                    var (viewModel, item) = parts.Length > 2 ? viewModels.Select(v => (v, Item(v, parts[2]))).FirstOrDefault(c => c.Item2 != null) : default;
                    viewModel ??= viewModels[0];
                    ((ICommand)viewModel.GetType().GetProperty(parts[1]).GetValue(viewModel)).Execute(parts.Length > 2 ? item ?? parts[2] : null);
                });
                break;
            case "back":
                Phone.Run(() => Xamarin.Forms.Application.Current.MainPage.SendBackButtonPressed());
                break;
            case "viewer":
                Phone.Run(() => Stormlion.PhotoBrowser.PhotoBrowser.Open?.PressActionButton());
                break;
            case "wait":
                Phone.Advance(TimeSpan.FromSeconds(double.Parse(parts[1])));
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

// The item of one of the view model's lists (or of a group in one) with a text property of this
// value, if any.
static object Item(object viewModel, string text)
{
    var items = Properties(viewModel).OfType<IEnumerable>().Where(p => !(p is string)).SelectMany(list => list.Cast<object>())
        .SelectMany(item => item is IEnumerable group && !(item is string) ? group.Cast<object>().Prepend(item) : new[] { item });
    return items.FirstOrDefault(item => Properties(item).Any(value => value as string == text));
}

static object[] Properties(object item) => item.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0).Select(p =>
{
    try
    {
        return p.GetValue(item);
    }
    catch (TargetInvocationException)
    {
        return null;
    }
}).ToArray();
