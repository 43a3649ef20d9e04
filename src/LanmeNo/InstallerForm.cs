/*
 * Runs a four-step installation wizard in a fixed-size window where every size and font is
 * multiplied by one scale factor computed once at construction. A left sidebar shows the step
 * list. The right panel is emptied and rebuilt by ShowStep each time the user changes step, so the
 * chosen folder and shortcut option are kept in fields to survive those rebuilds. The install step
 * sends progress through an IProgress callback that moves a progress bar and four status rows. On
 * success it advances to the finish step, and on failure it returns to the folder step. The
 * remaining classes are owner-drawn controls used by these views: a vector icon, a feature tile
 * and a checklist row.
 */
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using SellaNex;

namespace LanmeNo;

/// <summary>Instalador de MELVIRA Cleaner en 4 pasos.</summary>
public sealed class InstallerForm : Form
{
    /// <summary>
    /// Shared with the sidebar as its step list; the index of each name matches the step number
    /// that ShowStep handles, 0 to 3.
    /// </summary>
    private static readonly string[] StepNames = ["Bienvenida", "Ubicación", "Instalación", "Finalizar"];

    /// <summary>
    /// Layout size in unscaled units; every coordinate in the views is written against it and
    /// passed through S, P or Z.
    /// </summary>
    private const int DesignW = 880;
    private const int DesignH = 560;

    private readonly Sidebar _sidebar;
    private readonly Panel _content;
    /// <summary>
    /// Scale factor from ComputeScale, fixed for the life of the form. It must be set before any
    /// call to S, P, Z, F or FSemi, since those all multiply by it and would yield zero sizes
    /// otherwise.
    /// </summary>
    private readonly float _k;

    private int _step;
    /// <summary>
    /// Set by Preview. It makes the install step run a short simulated progress instead of
    /// installing, and stop there.
    /// </summary>
    private bool _previewOnly;
    /// <summary>
    /// Becomes true only after the install step finishes without an exception; the finish button
    /// launches the program only when it is set.
    /// </summary>
    private bool _installed;
    /// <summary>
    /// Kept across step rebuilds, like _desktopIcon, so going back to the folder step shows the
    /// earlier choice.
    /// </summary>
    private string _targetDir = InstallerCore.DefaultDir;
    private bool _desktopIcon = true;

    public InstallerForm()
    {
        Text = "MELVIRA Cleaner · Instalador";
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        StartPosition = FormStartPosition.CenterScreen;
        // Scaling is done by hand through _k, so automatic scaling is turned off to keep sizes
        // from being scaled twice.
        AutoScaleMode = AutoScaleMode.None;

        _k = ComputeScale();
        Font = F(9.5f);

        ClientSize = new Size(S(DesignW), S(DesignH));
        BackColor = Palette.Bg;

        // A failure to load the icon is ignored and leaves the default window icon.
        try { Icon = Images.AppIcon(64); }
        catch { }

        _sidebar = new Sidebar
        {
            Dock = DockStyle.Left,
            Width = S(250f),
            K = _k,
            Steps = StepNames,
            Tagline = "Tu sistema, más\nlimpio y rápido",
        };

        _content = new GradientPanel
        {
            Dock = DockStyle.Fill,
            TopColor = Palette.BgTop,
            BottomColor = Palette.Bg,
        };

        // The fill panel is added before the left-docked sidebar. Docking lays out the later-added
        // control first, so the sidebar takes its strip and the panel fills what remains; in the
        // reverse order the panel would extend under the sidebar.
        Controls.Add(_content);
        Controls.Add(_sidebar);

        // Opens on the welcome view; Preview can replace it with another step afterwards.
        ShowStep(0);
    }

    /// <summary>Escala = DPI, o el valor de <c>SELLANEX_SCALE</c> si está definido,
    /// limitada al área de trabajo y entre 0,7 y 3.</summary>
    private float ComputeScale()
    {
        float dpi;
        // Screen DPI divided by the 96-DPI baseline gives the starting factor; for example, 144
        // DPI gives 1.5.
        using (Graphics g = CreateGraphics())
            dpi = g.DpiX / 96f;
        // A number in the environment variable, parsed with invariant culture so a dot is the
        // decimal separator, replaces the DPI factor outright.
        if (float.TryParse(Environment.GetEnvironmentVariable("SELLANEX_SCALE"),
            System.Globalization.CultureInfo.InvariantCulture, out float mul))
        {
            dpi = mul;
        }
        // No se desborda el área de trabajo aunque el DPI sea alto.
        Rectangle area = Screen.FromPoint(Cursor.Position).WorkingArea;
        // Largest factor at which the design size plus margins still fits the working area of the
        // screen under the cursor. Example: a 1920×1040 area gives min(1880/896 ≈ 2.10, 980/600 ≈
        // 1.63) ≈ 1.63.
        float cap = Math.Min((area.Width - 40f) / (DesignW + 16f), (area.Height - 60f) / (DesignH + 40f));
        // Takes the smaller of the DPI factor and the cap, then holds it between 0.7 and 3. On
        // that screen 1.5 stays 1.5 while 2.0 becomes about 1.63; on a very small screen the 0.7
        // floor wins over the cap.
        return Math.Clamp(Math.Min(dpi, cap), 0.7f, 3f);
    }

    /// <summary>
    /// Scales a design value to pixels, rounding to the nearest integer; at _k = 1.5, S(250) is
    /// 375.
    /// </summary>
    private int S(float v) => (int)Math.Round(v * _k);
    private Point P(float x, float y) => new(S(x), S(y));
    private Size Z(float w, float h) => new(S(w), S(h));

    /// <summary>
    /// Converts points to pixels at 96 DPI and then applies _k, because the size is given in pixels
    /// and would not follow system scaling by itself: 9.5 pt at _k = 1.5 is 9.5 × 96 / 72 × 1.5 =
    /// 19 px.
    /// </summary>
    private Font F(float pt, FontStyle style = FontStyle.Regular) => new("Segoe UI", pt * 96f / 72f * _k, style, GraphicsUnit.Pixel);
    private Font FSemi(float pt) => new("Segoe UI Semibold", pt * 96f / 72f * _k, GraphicsUnit.Pixel);

    /// <summary>
    /// Size of the content area, which is the scaled window minus the sidebar, about S(630) by
    /// S(560); the views centre and right-align against it.
    /// </summary>
    private int W => _content.ClientSize.Width;
    private int H => _content.ClientSize.Height;

    // ------------------------------------------------------------------ vistas

    /// <summary>Monta un paso concreto sin esperar a los botones: la variable
    /// <c>PRILETRO_PREVIEW_STEP</c> lo usa para fotografiar cada vista de forma reproducible.</summary>
    public void Preview(int step)
    {
        // Marked before building, so that step 2, if requested, simulates progress instead of
        // installing and never advances.
        _previewOnly = true;
        ShowStep(step);
    }

    /// <summary>
    /// A step outside 0 to 3 leaves the content panel empty while the sidebar still shows that
    /// number.
    /// </summary>
    internal void ShowStep(int step)
    {
        _step = step;
        _sidebar.Current = step;
        // Layout is suspended while the controls are swapped and resumed at the end, so the panel
        // lays out once per step.
        _content.SuspendLayout();
        // Every step rebuilds its controls from scratch. The choices that must survive going back
        // and forth live in fields such as _targetDir and _desktopIcon. Clear does not dispose, so
        // the old step's controls are disposed first to release their handles.
        foreach (Control c in _content.Controls.Cast<Control>().ToArray()) c.Dispose();
        _content.Controls.Clear();

        switch (step)
        {
            case 0: BuildWelcome(); break;
            case 1: BuildLocation(); break;
            case 2: BuildInstall(); break;
            case 3: BuildFinish(); break;
        }

        _content.ResumeLayout();
    }

    /// <summary>
    /// Fixed-size label with a transparent background so the gradient panel shows through; text
    /// longer than the bounds is cut with an ellipsis.
    /// </summary>
    private Label MakeLabel(string text, Font font, Color color, Rectangle bounds, ContentAlignment align = ContentAlignment.TopLeft) => new()
    {
        Text = text,
        Font = font,
        ForeColor = color,
        BackColor = Color.Transparent,
        AutoSize = false,
        Bounds = bounds,
        TextAlign = align,
        AutoEllipsis = true,
    };

    /// <summary>
    /// Shared header for the folder and install steps: a 50-unit icon at the left, with a title and
    /// a two-line subtitle beside it.
    /// </summary>
    private void Heading(string title, string subtitle, string glyph)
    {
        PaintedGlyph icon = new() { Glyph = glyph, Size = Z(50f, 50f), Location = P(40f, 38f) };

        Label t = MakeLabel(title, F(15f, FontStyle.Bold), Palette.Text,
            new Rectangle(S(104f), S(36f), W - S(130f), S(30f)), ContentAlignment.MiddleLeft);
        Label sub = MakeLabel(subtitle, F(9.5f), Palette.Muted,
            new Rectangle(S(105f), S(68f), W - S(130f), S(40f)), ContentAlignment.TopLeft);

        _content.Controls.AddRange([icon, t, sub]);
    }

    /// <summary>
    /// Adds a bottom-row button whose left edge sits right design units from the panel's right
    /// edge. With the 140-unit width, right = 180 leaves a 40-unit margin, and right = 330 places a
    /// second button 10 units to its left.
    /// </summary>
    private FancyButton Nav(string text, bool primary, float right, EventHandler onClick)
    {
        FancyButton b = new() { Text = text, Primary = primary, Font = FSemi(9.5f), Size = Z(140f, 40f) };
        b.Location = new Point(W - S(right), H - S(66f));
        b.Click += onClick;
        _content.Controls.Add(b);
        return b;
    }

    private void BuildWelcome()
    {
        PaintedGlyph badge = new()
        {
            Glyph = "shield",
            Size = Z(104f, 112f),
            Location = new Point((W - S(104f)) / 2, S(44f)),
        };

        Label title = MakeLabel("Bienvenido al asistente de instalación",
            F(14f, FontStyle.Bold), Palette.Text,
            new Rectangle(S(30f), S(170f), W - S(60f), S(30f)), ContentAlignment.MiddleCenter);

        Label body = MakeLabel("Este programa instalará MELVIRA Cleaner en tu equipo.\n" +
            "Te ayuda a mantener tu sistema limpio, seguro y funcionando al máximo rendimiento.",
            F(9.5f), Palette.Muted,
            new Rectangle(S(50f), S(206f), W - S(100f), S(56f)), ContentAlignment.TopCenter);

        (string Glyph, string Caption)[] features =
        [
            ("rocket", "Más rendimiento"),
            ("shieldsmall", "Mayor seguridad"),
            ("spark", "Sistema limpio"),
        ];

        int fw = S(176f);
        int gap = S(12f);
        // Centres the row of tiles. At _k = 1 the panel is 630 wide and the row is 3 × 176 + 2 ×
        // 12 = 552, so the first tile starts at 39.
        int startX = (W - (features.Length * fw + (features.Length - 1) * gap)) / 2;
        foreach (var f in features)
        {
            _content.Controls.Add(new Feature
            {
                Glyph = f.Glyph,
                Caption = f.Caption,
                K = _k,
                Font = FSemi(9f),
                Size = new Size(fw, S(44f)),
                Location = new Point(startX, S(282f)),
            });
            startX += fw + gap;
        }

        _content.Controls.AddRange([badge, title, body]);

        Nav("Siguiente  →", true, 180f, (_, _) => ShowStep(1));
    }

    private void BuildLocation()
    {
        Heading("Elegir carpeta de destino",
            "Selecciona dónde quieres instalar MELVIRA Cleaner.", "folder");

        // The path box is read-only, so the folder can change only through the browse dialog.
        InputBox pathBox = new() { Width = W - S(220f), Height = S(40f), Location = P(40f, 130f) };
        pathBox.Padding = new Padding(S(10f), 0, S(10f), 0);
        pathBox.Box.Font = F(9.5f);
        pathBox.Box.Text = _targetDir;
        pathBox.Box.ReadOnly = true;

        FancyButton browse = new() { Text = "Examinar…", Primary = false, Font = FSemi(9.5f), Size = Z(130f, 40f) };
        browse.Location = new Point(W - S(170f), S(130f));
        browse.Click += (_, _) =>
        {
            using FolderBrowserDialog dialog = new()
            {
                Description = "Carpeta de instalación",
                // The dialog opens on the parent, the folder that was chosen last time.
                SelectedPath = Path.GetDirectoryName(_targetDir),
            };
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // The picked folder becomes the parent, because the application folder name is
                // appended here; the install never goes straight into the picked directory.
                _targetDir = Path.Combine(dialog.SelectedPath, InstallerCore.AppName);
                pathBox.Box.Text = _targetDir;
                // Updates the free-space line for the drive of the new path.
                RefreshDisk();
            }
        };

        Card infoCard = new()
        {
            Size = new Size(W - S(80f), S(64f)),
            Location = P(40f, 188f),
            Fill = Color.FromArgb(150, Palette.Card),
        };
        PaintedGlyph disk = new() { Glyph = "disk", Size = Z(30f, 30f), Location = P(14f, 17f), Parent = infoCard };
        Label required = MakeLabel("", F(9f), Palette.Muted,
            new Rectangle(S(56f), S(12f), infoCard.Width - S(70f), S(19f)));
        // Named so RefreshDisk can find these labels later; they are children of infoCard, which
        // is why that search is recursive.
        required.Name = "req";
        Label free = MakeLabel("", F(9f), Palette.Muted,
            new Rectangle(S(56f), S(33f), infoCard.Width - S(70f), S(19f)));
        free.Name = "free";
        infoCard.Controls.AddRange([required, free]);

        FancyCheck desktop = new()
        {
            Text = "Crear acceso directo en el escritorio",
            Checked = _desktopIcon,
            BackColor = Color.Transparent,
            Font = F(9.5f),
            Location = P(42f, 270f),
            Size = new Size(W - S(84f), S(26f)),
        };
        // Copies the state into the field at once, because this control is disposed when the step
        // changes.
        desktop.CheckedChanged += (_, _) => _desktopIcon = desktop.Checked;

        _content.Controls.AddRange([pathBox, browse, infoCard, desktop]);

        // Must come after the AddRange above. RefreshDisk looks the labels up through _content,
        // and before the card is added the search finds nothing and the text stays empty.
        RefreshDisk();

        Nav("Atrás", false, 330f, (_, _) => ShowStep(0));
        Nav("Siguiente  →", true, 180f, (_, _) => ShowStep(2));
    }

    private void RefreshDisk()
    {
        (long free, string root) = InstallerCore.DiskInfo(_targetDir);
        // Each label is looked up by name and skipped if absent, so a call outside the folder step
        // does nothing.
        if (_content.Controls.Find("req", true).FirstOrDefault() is Label req)
            req.Text = "Espacio requerido:  ~70 MB";
        if (_content.Controls.Find("free", true).FirstOrDefault() is Label fr)
            fr.Text = "Espacio disponible en " + root.TrimEnd('\\') + ":  " + InstallerCore.Format(free);
    }

    private void BuildInstall()
    {
        Heading("Instalando MELVIRA Cleaner",
            "Espera mientras se copian los archivos en tu equipo.", "gear");

        SmoothProgress progress = new()
        {
            Font = FSemi(9f),
            Size = new Size(W - S(80f), S(22f)),
            Location = P(40f, 136f),
        };

        string[] labels = ["Preparando archivos…", "Copiando archivos…", "Configurando componentes…", "Finalizando…"];
        List<StepRow> rows = [];
        for (int i = 0; i < labels.Length; i++)
        {
            StepRow row = new()
            {
                Caption = labels[i],
                K = _k,
                Font = F(9.5f),
                BoldFont = FSemi(9.5f),
                Size = new Size(W - S(100f), S(30f)),
                Location = P(50f, 180 + i * 38),
            };
            rows.Add(row);
            _content.Controls.Add(row);
        }

        _content.Controls.Add(progress);

        // Progress<T> runs this callback on the UI thread that created it, so the controls can be
        // updated directly.
        IProgress<(int Percent, string Label)> reporter = new Progress<(int Percent, string Label)>(p =>
        {
            progress.Value = p.Percent;
            for (int i = 0; i < rows.Count; i++)
            {
                // Each row covers a 24-point band: row i is current from i × 24 and done from (i +
                // 1) × 24. At 50 percent, rows 0 and 1 are done, row 2 is current and row 3 is
                // pending; the last row is done only at 96.
                int threshold = (i + 1) * 24;
                rows[i].State = p.Percent >= threshold
                    ? StepState.Done
                    : (p.Percent >= i * 24 ? StepState.Current : StepState.Pending);
            }
        });

        // Started without awaiting; the async void method handles its own errors and step changes.
        BeginInstall(reporter);
    }

    /// <summary>
    /// Continues on the UI thread after each await, so ShowStep and MessageBox are called from it
    /// directly. Any exception from the install shows its message and sends the user back to the
    /// folder step.
    /// </summary>
    private async void BeginInstall(IProgress<(int Percent, string Label)> reporter)
    {
        try
        {
            if (_previewOnly)
            {
                // Preview mode reports 0 to 60 in steps of 4 every 40 ms and then stops. This
                // leaves rows 0 and 1 done and row 2 current, without marking the install done.
                for (int p = 0; p <= 60; p += 4)
                {
                    reporter.Report((p, ""));
                    await Task.Delay(40);
                }
                return;
            }

            // When InstallerCore.HasPayload is false, a 1.5-second pause takes the place of the
            // install, and the flow still reaches the finish step with _installed set.
            if (InstallerCore.HasPayload)
                await InstallerCore.InstallAsync(_targetDir, _desktopIcon, reporter);
            else
                await Task.Delay(1500);

            _installed = true;
            // Waits 400 ms after the install before the finish view replaces the progress view.
            await Task.Delay(400);
            ShowStep(3);
        }
        catch (Exception ex)
        {
            MessageBox.Show(this,
                "No se pudo completar la instalación:\n\n" + ex.Message,
                "Instalación", MessageBoxButtons.OK, MessageBoxIcon.Error);
            ShowStep(1);
        }
    }

    private void BuildFinish()
    {
        PaintedGlyph check = new()
        {
            Glyph = "success",
            Size = Z(100f, 100f),
            Location = new Point((W - S(100f)) / 2, S(52f)),
        };

        Label title = MakeLabel("¡Instalación completada!",
            F(15f, FontStyle.Bold), Palette.Text,
            new Rectangle(S(30f), S(172f), W - S(60f), S(32f)), ContentAlignment.MiddleCenter);

        Label sub = MakeLabel("MELVIRA Cleaner se instaló correctamente en tu equipo.",
            F(9.5f), Palette.Muted,
            new Rectangle(S(30f), S(208f), W - S(60f), S(24f)), ContentAlignment.MiddleCenter);

        // The check box is centred using its fixed 280-unit width.
        int runWidth = S(280f);
        FancyCheck run = new()
        {
            Text = "Ejecutar MELVIRA Cleaner ahora",
            Checked = true,
            BackColor = Color.Transparent,
            Font = F(9.5f),
            Size = new Size(runWidth, S(26f)),
            Location = new Point((W - runWidth) / 2, S(254f)),
        };

        _content.Controls.AddRange([check, title, sub, run]);

        Nav("Finalizar  ✓", true, 180f, (_, _) =>
        {
            // The program is launched only after a real or simulated install, so a previewed
            // finish step just closes. The form closes in every case.
            if (run.Checked && _installed)
                TryRun();
            Close();
        });
    }

    private void TryRun()
    {
        try
        {
            // Starts the installed executable through the shell only if the file exists. A launch
            // error of the two caught kinds is ignored, so closing still proceeds.
            string exe = Path.Combine(_targetDir, InstallerCore.ExeName);
            if (File.Exists(exe))
                Process.Start(new ProcessStartInfo(exe) { UseShellExecute = true });
        }
        catch (Exception ex) when (ex is System.ComponentModel.Win32Exception or IOException) { }
    }
}

/// <summary>Icono vectorial en la paleta del logo para los pasos del instalador.</summary>
public sealed class PaintedGlyph : PaintedControl
{
    /// <summary>
    /// Selects the drawing: "shield" and "success" have their own routines, and any other value is
    /// drawn as an emoji badge.
    /// </summary>
    public string Glyph { get; set; } = "shield";

    protected override void OnPaint(PaintEventArgs e)
    {
        Graphics g = e.Graphics;
        G.Hq(g);

        // Inset by one pixel on each side so the edges of the shape stay inside the control
        // bounds.
        RectangleF r = new(1f, 1f, Width - 2, Height - 2);
        switch (Glyph)
        {
            case "shield":
                G.DrawShield(g, r);
                break;
            case "success":
                DrawSuccess(g, r);
                break;
            default:
                DrawBadge(g, r, Glyph);
                break;
        }
    }

    private static void DrawSuccess(Graphics g, RectangleF r)
    {
        using GraphicsPath glow = new();
        // A halo 6 px larger on each side than the disc, fading from semi-transparent green at the
        // centre to fully transparent at the rim.
        glow.AddEllipse(RectangleF.Inflate(r, 6f, 6f));
        using PathGradientBrush gb = new(glow)
        {
            CenterColor = Color.FromArgb(120, Palette.Green),
            SurroundColors = [Color.FromArgb(0, Palette.Green)],
        };
        g.FillPath(gb, glow);

        using LinearGradientBrush fill = new(r, Color.FromArgb(74, 222, 128), Palette.Green, 90f);
        g.FillEllipse(fill, r);
        // The stroke width is 8 % of the disc width but at least 4 px; a 100-unit glyph at scale 1
        // gives 98 × 0.08 ≈ 7.8.
        G.DrawCheckMark(g, r, Color.White, Math.Max(4f, r.Width * 0.08f));
    }

    /// <summary>Emoji vectorial sobre un cuadrado redondeado.</summary>
    private static void DrawBadge(Graphics g, RectangleF r, string glyph)
    {
        using LinearGradientBrush bg = new(r, Palette.BlueLight, Palette.BlueDark, 90f);
        using GraphicsPath rounded = G.Round(r, r.Width * 0.26f);
        // The corner radius is 26 % of the width.
        g.FillPath(bg, rounded);

        string emoji = glyph switch
        {
            "folder" => "📁",
            "gear" => "⚙",
            "disk" => "🖴",
            "rocket" => "🚀",
            "spark" => "✦",
            "shieldsmall" => "🛡",
            _ => "",
        };
        // An unknown name keeps only the blue rounded square.
        if (emoji.Length == 0) return;

        using Font font = new("Segoe UI Emoji", r.Height * 0.42f, GraphicsUnit.Pixel);
        TextRenderer.DrawText(g, emoji, font, Rectangle.Round(r), Color.White,
            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
    }
}

/// <summary>
/// Owner-drawn tile made of a translucent rounded card, a small emoji badge on the left and a
/// one-line caption. Every inset is multiplied by K so the tile matches the form's scale.
/// </summary>
public sealed class Feature : PaintedControl
{
    public string Glyph { get; set; } = "spark";
    public string Caption { get; set; } = "";
    public float K { get; set; } = 1f;

    protected override void OnPaint(PaintEventArgs e)
    {
        Graphics g = e.Graphics;
        G.Hq(g);

        using (GraphicsPath rim = G.Round(new RectangleF(0.5f, 0.5f, Width - 1.5f, Height - 1.5f), 10f * K))
        {
            using SolidBrush fill = new(Color.FromArgb(150, Palette.Card));
            g.FillPath(fill, rim);
            using Pen border = new(Palette.CardBorder);
            g.DrawPath(border, rim);
        }

        float box = 24f * K;
        RectangleF badge = new(11f * K, (Height - box) / 2f, box, box);
        using (LinearGradientBrush bg = new(badge, Palette.BlueLight, Palette.BlueDark, 90f))
        using (GraphicsPath b = G.Round(badge, 7f * K))
        {
            g.FillPath(bg, b);
        }

        // Only two names have their own emoji; "spark" and any other value draw the star.
        string emoji = Glyph switch
        {
            "rocket" => "🚀",
            "shieldsmall" => "🛡",
            _ => "✦",
        };
        using Font efont = new("Segoe UI Emoji", 12f * K, GraphicsUnit.Pixel);
        TextRenderer.DrawText(g, emoji, efont, Rectangle.Round(badge), Color.White,
            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

        // The caption starts 9 units past the badge. At K = 1 the badge ends at 11 + 24 = 35, so
        // the text begins at x = 44 and is cut with an ellipsis 6 units before the right edge.
        int tx = (int)(badge.Right + 9f * K);
        TextRenderer.DrawText(g, Caption, Font, new Rectangle(tx, 0, Width - tx - (int)(6f * K), Height),
            Palette.Text, TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
    }
}

/// <summary>
/// Single row of the install checklist: a status marker drawn for the current StepState, with the
/// caption beside it.
/// </summary>
public sealed class StepRow : PaintedControl
{
    public string Caption { get; set; } = "";
    public float K { get; set; } = 1f;
    public Font? BoldFont { get; set; }

    private StepState _state;
    public StepState State
    {
        get => _state;
        // Setting the state repaints the row, which is how the progress callback updates it.
        set { _state = value; Invalidate(); }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Graphics g = e.Graphics;
        G.Hq(g);

        float s = 20f * K;
        RectangleF b = new(2f, (Height - s) / 2f, s, s);
        G.DrawStatus(g, b, _state);

        Color color = _state == StepState.Pending ? Palette.Muted : Palette.Text;
        int tx = (int)(b.Right + 12f * K);
        // Pending rows use the muted colour. The current row uses BoldFont when one is set and
        // falls back to the normal Font otherwise.
        TextRenderer.DrawText(g, Caption,
            _state == StepState.Current && BoldFont is not null ? BoldFont : Font,
            new Rectangle(tx, 0, Width - tx, Height), color,
            TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
    }
}
