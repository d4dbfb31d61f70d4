// Stand-in for the Android platform (Xamarin.Forms platform services): the program's start and its screen,
// drawn as text after every input line; the typed commands stand in for the touch screen and the back key.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace LabelPrinter.Host
{
    public static class Program
    {
        // Creates the application.
        public static Func<Application> CreateApp { get; set; } = () => new App();

        const string Help = "Commands: tap N | type N text | pick N index | set N value | toolbar N | ctx N M | back | alert N [text] | help | quit\n"
            + "(empty line = draw again)";
        static readonly List<object> items = new List<object>();
        static readonly List<ToolbarItem> toolbar = new List<ToolbarItem>();
        static int urisShown;

        public static void Main(string[] args)
        {
            HostPlatform.Init();
            HostPlatform.OnError = e => Console.WriteLine("ERROR: " + e);
            HostPlatform.PopupStack = () => PopupNavigation.Instance.PopupStack;
            DependencyService.Register<PRILALIN.Mobile.Platform.Contracts.ICameraPermissionsTester, CameraPermissionsTester>();
            DependencyService.Register<PRILALIN.Mobile.Scan2Go.Contracts.IToolbarItemBadgeService, ToolbarItemBadgeService>();
            HostPlatform.Run(() => { CreateApp().SendStart(); });
            Console.WriteLine(Help);
            Draw();
            string line;
            while (!HostPlatform.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected) Console.WriteLine("> " + line);
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0 && words[0] == "quit") break;
                if (words.Length > 0 && words[0] == "help") { Console.WriteLine(Help); continue; }
                try { if (words.Length > 0) HostPlatform.Run(() => Act(words, line)); }
                catch (Exception e) { Console.WriteLine("ERROR: " + e.Message); }
                Draw();
            }
        }

        static void Draw()
        {
            // view models do their appearing work on the thread pool: give it a moment to reach the main thread
            var idle = HostPlatform.WaitIdle();
            System.Threading.Thread.Sleep(300);
            if (!HostPlatform.WaitIdle() || !idle) Console.WriteLine("(the app is still busy)");
            var text = "";
            HostPlatform.Run(() => text = Render());
            Console.Write(text);
        }

        static string Render()
        {
            items.Clear();
            toolbar.Clear();
            var sb = new StringBuilder();
            var uris = HostPlatform.OpenedUris;
            foreach (var uri in uris.Skip(urisShown)) sb.AppendLine("OPEN URI: " + uri);
            urisShown = uris.Count;
            var page = HostPlatform.CurrentPage;
            if (page == null) return sb.AppendLine("(no page)").ToString();
            sb.AppendLine($"==== {page.Title ?? page.GetType().Name}{(page.IsBusy ? " (busy)" : "")} ====");
            for (Element p = page; p is Page; p = p.Parent) toolbar.InsertRange(0, ((Page)p).ToolbarItems);
            if (toolbar.Count > 0)
                sb.AppendLine("Toolbar: " + string.Join("  ", toolbar.Select((t, i) => $"<{i + 1}> {t.Text ?? (t.IconImageSource as FontImageSource)?.Glyph ?? "(icon)"}{(ToolbarItemBadgeService.Badge(t) is string b ? $" [{b}]" : "")}{(t.IsEnabled ? "" : " (disabled)")}")));
            Walk(page, sb);
            var choices = HostPlatform.DialogChoices();
            switch (HostPlatform.PendingDialog)
            {
                case AlertArguments a: sb.AppendLine($"*** ALERT: {a.Title}\n    {a.Message}"); break;
                case ActionSheetArguments s: sb.AppendLine($"*** CHOOSE: {s.Title}"); break;
                case PromptArguments p: sb.AppendLine($"*** PROMPT: {p.Title}\n    {p.Message} (alert N text)"); break;
            }
            if (choices.Count > 0) sb.AppendLine("    " + string.Join("  ", choices.Select((c, i) => $"({i + 1}) {c}")));
            return sb.ToString();
        }

        static string Num(object o) { items.Add(o); return $"[{items.Count}] "; }
        static string Off(VisualElement v) => v.IsEnabled ? "" : " (disabled)";
        static bool Tappable(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        // Icon fonts put their glyphs in the private use area: they are not text.
        static string Text(string s) => new string((s ?? "").Where(c => c < '\uE000' || c > '\uF8FF').ToArray()).Trim();
        static string LabelText(Label l) => Text(l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text);

        static void Walk(Element e, StringBuilder sb)
        {
            if (e is VisualElement ve && !ve.IsVisible) return;
            switch (e)
            {
                case Button b: sb.AppendLine($"{Num(b)}[button] {Text(b.Text)}{Off(b)}"); return;
                case ImageButton ib: sb.AppendLine($"{Num(ib)}[image button]{Off(ib)}"); return;
                case Entry en: sb.AppendLine($"{Num(en)}[entry] {en.Placeholder}: {(en.IsPassword ? new string('*', en.Text?.Length ?? 0) : en.Text)}{Off(en)}"); return;
                case Editor ed: sb.AppendLine($"{Num(ed)}[editor] {ed.Text}{Off(ed)}"); return;
                case Picker pk:
                    sb.AppendLine($"{Num(pk)}[picker] {pk.Title}: {(pk.SelectedIndex >= 0 && pk.SelectedIndex < pk.Items.Count ? pk.Items[pk.SelectedIndex] : "-")}  "
                        + $"({string.Join(", ", pk.Items.Select((s, i) => $"{i}={s}"))}){Off(pk)}");
                    return;
                case Stepper st: sb.AppendLine($"{Num(st)}[stepper] {st.Value} ({st.Minimum}..{st.Maximum}){Off(st)}"); return;
                case Switch sw: sb.AppendLine($"{Num(sw)}[switch] {(sw.IsToggled ? "on" : "off")}{Off(sw)}"); return;
                case CheckBox cb: sb.AppendLine($"{Num(cb)}[checkbox] {(cb.IsChecked ? "on" : "off")}{Off(cb)}"); return;
                case Label l:
                    var text = LabelText(l);
                    if (Tappable(l)) sb.AppendLine($"{Num(l)}{(text.Length > 0 ? text : "(icon)")}");
                    else if (text.Length > 0) sb.AppendLine(text);
                    return;
                case ActivityIndicator ai: if (ai.IsRunning) sb.AppendLine("(working...)"); return;
                case WebView wv: sb.AppendLine($"[web] {(wv.Source as UrlWebViewSource)?.Url ?? "(html)"}"); return;
                case ListView lv:
                    var cells = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
                    for (var i = 0; i < cells.Count; i++)
                    {
                        var cell = cells[i];
                        var actions = cell.ContextActions.Select((m, j) => $"{j + 1}:{m.Text}").ToList();
                        sb.AppendLine($"{Num(new Row(lv, i, cell))}{CellText(cell)}{(actions.Count > 0 ? "  {ctx " + string.Join(" ", actions) + "}" : "")}");
                        if (cell is ViewCell row) foreach (var control in row.View.Descendants().Where(x => x is InputView || x is Button || x is Stepper || x is Switch)) Walk(control, sb);
                    }
                    return;
                case TableView tv:
                    foreach (var section in tv.Root)
                    {
                        if (!string.IsNullOrEmpty(section.Title)) sb.AppendLine($"-- {section.Title} --");
                        foreach (var cell in section)
                        {
                            if (!cell.IsEnabled) continue;
                            switch (cell)
                            {
                                case SwitchCell sc: sb.AppendLine($"{Num(sc)}[switch] {sc.Text}: {(sc.On ? "on" : "off")}"); break;
                                case EntryCell ec: sb.AppendLine($"{Num(ec)}[entry] {ec.Label} {ec.Placeholder}: {ec.Text}"); break;
                                case ViewCell vc: sb.AppendLine($"{Num(vc)}(row)"); Walk(vc.View, sb); break;
                                default: sb.AppendLine($"{Num(cell)}{CellText(cell)}"); break;
                            }
                        }
                    }
                    return;
            }
            if (e is View v && Tappable(v)) sb.AppendLine($"{Num(v)}({v.GetType().Name}, tappable{(v.IsEnabled ? "" : ", disabled")})");
            foreach (var child in ((IElementController)e).LogicalChildren.ToList()) Walk(child, sb);
        }

        static string CellText(Cell cell)
        {
            if (cell is TextCell tc) return Text(tc.Text) + (string.IsNullOrEmpty(tc.Detail) ? "" : " / " + tc.Detail);
            if (cell is ViewCell vc)
                return string.Join(" | ", vc.View.Descendants().OfType<Label>().Where(l => l.IsVisible).Select(LabelText).Where(t => t.Length > 0));
            return cell.BindingContext?.ToString() ?? "";
        }

        sealed class Row
        {
            public readonly ListView List; public readonly int Index; public readonly Cell Cell;
            public Row(ListView list, int index, Cell cell) { List = list; Index = index; Cell = cell; }
        }

        static void Act(string[] w, string line)
        {
            object Item(int i) => int.TryParse(w[i], out var n) && n >= 1 && n <= items.Count ? items[n - 1] : throw new ArgumentException($"no element [{w[i]}]");
            string Rest(int words) => string.Join(" ", w.Skip(words));
            switch (w[0])
            {
                case "tap": Tap(Item(1)); break;
                case "type" when Item(1) is Entry en: Type(en, Rest(2)); en.SendCompleted(); break;
                case "type" when Item(1) is EntryCell ec: ec.Text = Rest(2); ec.SendCompleted(); break;
                case "type" when Item(1) is Editor ed: Type(ed, Rest(2)); break;
                case "pick" when Item(1) is Picker pk: pk.SelectedIndex = int.Parse(w[2]); break;
                case "set" when Item(1) is Stepper st: st.Value = double.Parse(w[2]); break;
                case "set" when Item(1) is Switch sw: sw.IsToggled = On(w[2]); break;
                case "set" when Item(1) is CheckBox cb: cb.IsChecked = On(w[2]); break;
                case "set" when Item(1) is SwitchCell sc: sc.On = On(w[2]); break;
                case "set" when Item(1) is Entry en: Type(en, Rest(2)); break;
                case "set" when Item(1) is Picker pk: pk.SelectedIndex = int.Parse(w[2]); break;
                case "toolbar":
                    var t = toolbar[int.Parse(w[1]) - 1];
                    if (t.IsEnabled) ((IMenuItemController)t).Activate(); else Console.WriteLine("(disabled)");
                    break;
                case "ctx": ((IMenuItemController)((Row)Item(1)).Cell.ContextActions[int.Parse(w[2]) - 1]).Activate(); break;
                case "back": Back(); break;
                case "alert": HostPlatform.AnswerDialog(int.Parse(w[1]) - 1, w.Length > 2 ? Rest(2) : null); break;
                default: Console.WriteLine("?? " + line + "\n" + Help); break;
            }
        }

        static bool On(string s) => s == "on" || s == "true" || s == "1";

        // Typing: the field gets the focus, the text, then loses the focus (as when the keyboard's Done is pressed).
        static void Type(InputView view, string text)
        {
            view.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            // The whole text arrives in one change, while the Android entry renderer updates Text
            // after each keystroke, so TextChanged handlers here see a single change from the old
            // text to the new one.
            view.Text = text;
            view.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        static readonly MethodInfo cellTapped = typeof(Cell).GetMethod("OnTapped", BindingFlags.Instance | BindingFlags.NonPublic);

        static void Tap(object o)
        {
            if (o is VisualElement ve && !ve.IsEnabled) { Console.WriteLine("(disabled)"); return; }
            switch (o)
            {
                // Only Clicked is raised. On Android the button renderer also raises Pressed on
                // touch down and Released on touch up, so handlers of those events never run here.
                case IButtonController b: b.SendClicked(); break;
                case Row r: r.List.NotifyRowTapped(r.Index, r.Cell); break;
                case SwitchCell sc: sc.On = !sc.On; break;
                case Cell c: cellTapped.Invoke(c, null); break;
                case Switch sw: sw.IsToggled = !sw.IsToggled; break;
                case CheckBox cb: cb.IsChecked = !cb.IsChecked; break;
                case View v when Tappable(v):
                    foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped(v);
                    break;
                default: Console.WriteLine("(use type/pick/set for this element)"); break;
            }
        }

        // The hardware back key: the top page may handle it; else a popup or modal page is closed, and on the
        // main page the NavigationPage pops (NavigationPage.OnBackButtonPressed does that itself).
        static void Back()
        {
            var app = Application.Current;
            var top = HostPlatform.TopPage;
            // On Android, when no page handles the back key on the root page, the activity
            // finishes. Here only a note is printed and the app keeps running.
            if (top.SendBackButtonPressed()) return;
            if (PopupNavigation.Instance.PopupStack.Contains(top)) PopupNavigation.Instance.PopAsync();
            else if (app.NavigationProxy.ModalStack.Contains(top)) app.NavigationProxy.PopModalAsync();
            else Console.WriteLine("(back on the first page: the app would close; ignored)");
        }
    }
}
