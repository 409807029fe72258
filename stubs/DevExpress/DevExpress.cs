// Stand-in for the commercial DevExpress suite, which no registry here serves: only the members that
// Remote calls. XtraForm is a plain Form whose Appearance.BackColor applies when
// Appearance.Options.UseBackColor is set; the skin calls do nothing.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils {
    public class AppearanceOptions {
        public bool UseBackColor { get; set; }
    }

    public class AppearanceObject {
        public Color BackColor { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
    }
}

namespace DevExpress.XtraEditors {
    public class XtraForm : Form {
        public Utils.AppearanceObject Appearance { get; } = new Utils.AppearanceObject();

        protected override void OnLoad(EventArgs e) {
            if (Appearance.Options.UseBackColor) BackColor = Appearance.BackColor;
            base.OnLoad(e);
        }
    }
}

namespace DevExpress.UserSkins {
    public static class BonusSkins {
        public static void Register() { }
    }
}

namespace DevExpress.Skins {
    public static class SkinManager {
        public static void EnableFormSkins() { }
    }
}

namespace DevExpress.LookAndFeel {
    public class UserLookAndFeel {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();

        public void SetSkinStyle(string skinName) { }
    }
}
