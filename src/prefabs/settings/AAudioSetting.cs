/*
 * Keeps a 0–10 volume where a negative value means muted at that level, saving changes through
 * _setting and raising Changed.
 */
using drataVio.models.types;

namespace prefabs.settings
{
	public abstract class AAudioSetting : UnityEngine.MonoBehaviour, RangeSetting.Model
	{
public abstract void Init();
protected abstract void SetVolume();
public int value {
			get { return _value; }
			set {
				int previous = _value;
				_value = value;
				_setting.SetValue(_value > VOLUME_OFF);
				if (_value != previous) {
					// The starting -99 marks the first assignment, which loads a value without
					// saving it or applying the volume.
					if (previous != -99) {
						_setting.SaveLocally(_value);
						SetVolume();
					}
					if (Changed != null) Changed();
				}
			}
}
public event System.Action Changed;
public void StepUp(){

			// A muted value is unmuted instead of stepped.
			if (value < 0) { Toggle(); return; }

			if(CanStepUp()) value++;
}
public void StepDown(){

			if (value < 0) { Toggle(); return; }

			if(CanStepDown()) value--;
}
/// <summary>
/// With STEP 1, this allows stepping only from 9 or below, so value never passes 10.
/// </summary>
public bool CanStepUp(){ return value <= MAX-STEP; }
public bool CanStepDown(){ return value >= MIN+STEP; }
/// <summary>
/// Negating keeps the level, so unmuting restores it; zero stays zero.
/// </summary>
public void Toggle(){ value =-value; }
public override string ToString(){ 
			return (value<0 ? -value : value).ToString("N0");  
}
// Значения настройки в диапазоне от 0 до 10
protected const int VOLUME_OFF = 0;    // Значение выключенной настройки
private const int MIN = 0;
private const int MAX = 10;
private const int STEP = 1;
private int _value = -99;
protected Settings _setting;
	}
}
