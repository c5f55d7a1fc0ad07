namespace LACUtilities
{
    /// <summary>Whatever decides the unit system (the options model).</summary>
    public interface IUnits
    {
        bool IsImperial { get; }
    }

    /// <summary>
    /// Converts a model value (always metric) to the units the user chose and back. The unit
    /// system is read from units at each call, so one converter follows later unit switches.
    /// </summary>
    public abstract class UnitConverter
    {
        public IUnits units;

        protected UnitConverter(IUnits units)
        {
            this.units = units;
        }

        protected bool IsImperial => units != null && units.IsImperial;

        public abstract float MetricToImperial(float value);

        public abstract float ImperialToMetric(float value);

        protected abstract string MetricLabel { get; }

        protected abstract string ImperialLabel { get; }

        /// <summary>The label shown after a value in the current units.</summary>
        public string UnitsLabel => IsImperial ? ImperialLabel : MetricLabel;

        public float ToUserUnits(float metric) => IsImperial ? MetricToImperial(metric) : metric;

        public float FromUserUnits(float user) => IsImperial ? ImperialToMetric(user) : user;
    }

    /// <summary>Metres and feet (3.281 ft per metre), shown as " m" and "'".</summary>
    public class DistanceConverter : UnitConverter
    {
        private const float FeetPerMeter = 3.281f;

        public DistanceConverter(IUnits units) : base(units) { }

        public override float MetricToImperial(float value) => value * FeetPerMeter;

        public override float ImperialToMetric(float value) => value / FeetPerMeter;

        protected override string MetricLabel => " m";

        protected override string ImperialLabel => "'";
    }

    /// <summary>Kilograms and pounds (2.2046 lb per kg), shown as " kg" and " lbs".</summary>
    public class WeightConverter : UnitConverter
    {
        private const float PoundsPerKilogram = 2.2046f;

        public WeightConverter(IUnits units) : base(units) { }

        public override float MetricToImperial(float value) => value * PoundsPerKilogram;

        public override float ImperialToMetric(float value) => value / PoundsPerKilogram;

        protected override string MetricLabel => " kg";

        protected override string ImperialLabel => " lbs";
    }

    /// <summary>Celsius and Fahrenheit (F = C × 9/5 + 32); both shown with "°".</summary>
    public class TemperatureConverter : UnitConverter
    {
        public TemperatureConverter(IUnits units) : base(units) { }

        public override float MetricToImperial(float value) => value * 9f / 5f + 32f;

        public override float ImperialToMetric(float value) => (value - 32f) * 5f / 9f;

        protected override string MetricLabel => "°";

        protected override string ImperialLabel => "°";
    }
}
