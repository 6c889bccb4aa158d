using CommunityToolkit.Mvvm.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// One peak ground acceleration case offered by the PGA selection dialog.
    /// </summary>
    public class PGAVM : ObservableObject
    {
        public PGAVM(string name, double pga)
        {
            Name = name;
            PGA = pga;
        }

        public string Name { get; }

        public double PGA { get; }

        public override string ToString() => Name;
    }
}
