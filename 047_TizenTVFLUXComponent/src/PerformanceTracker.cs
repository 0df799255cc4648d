using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// PerformanceTracker CSAPI
    /// </summary>
    internal class PerformanceTracker
    {
        /// <summary>
        /// PerformanceTracker Level
        /// </summary>
        public enum TRACING_LEVEL
        {
            /// <summary>
            /// TRACING 일절 지원 안함
            /// </summary>
            NONE = 0,

            /// <summary>
            /// NONE과 ALWAYS 제외한 다른 TRACING_LEVEL 지원 안함
            /// </summary>
            ALWAYS = 1,

            /// <summary>
            /// Major 컴포넌트 (Spinner, ViewPager, CalendarView 등) 체크
            /// </summary>
            SERIAL_MAJOR_COMPONENT = 2,

            /// <summary>
            /// Minor 컴포넌트 (ImageView, TextLabel, Button 등) 체크
            /// </summary>
            SERIAL_MINOR_COMPONENT = 3,

            /// <summary>
            /// ComponentPreset에 속한 컴포넌트 세부 요소 체크
            /// </summary>
            SERIAL_PRESET_DETAIL = 4,

            /// <summary>
            /// ComponentPreset 전체 체크
            /// </summary>
            SERIAL_PRESET_ACTIVATOR = 5,

            /// <summary>
            /// SERIAL_COMPONENT_SCROLL 체크
            /// </summary>
            SERIAL_SCROLL = 6,

            /// <summary>
            /// 가장 낮은 Level 설정
            /// </summary>
            SERIAL_LEVEL_MAX = 99
        }

        /// <summary>
        /// PerformanceTracker Level을 설정할 수 있는 Static Start 함수
        /// </summary>
        /// <param name="performanceTracker"></param>
        /// <param name="tracingLevel"></param>
        public static void Start(PerformanceTracker performanceTracker, TRACING_LEVEL tracingLevel)
        {
            // A null tracker is ignored.
            performanceTracker?.Start(tracingLevel);
        }

        /// <summary>
        /// PerformanceTracker가 측정할 Preset을 입력받을 수 있는 Static Start 함수
        /// </summary>
        /// <param name="performanceTracker"></param>
        /// <param name="preset"></param>
        /// <param name="tracingLevel"></param>
        /// <returns></returns>
        public static string Start(PerformanceTracker performanceTracker, string preset, TRACING_LEVEL tracingLevel)
        {
            if (performanceTracker != null)
            {
                performanceTracker?.Start(tracingLevel);
                // The preset is stored only when a tracker exists, but it is returned either way
                // so the caller can use it inline.
                performanceTracker.preset = preset;
            }

            return preset;
        }

        /// <summary>
        /// PerformanceTracker가 측정하고 있던 Preset이 속한 Component를 설명하며 종료하는 함수
        /// </summary>
        /// <param name="performanceTracker"></param>
        /// <param name="component"></param>
        public static void Stop(PerformanceTracker performanceTracker, object component)
        {
            // The message is formatted even for a null tracker; with a null tracker the preset
            // part is empty and no stop happens.
            var stopMsg = string.Format("{0} (component) - ({1})", component, performanceTracker?.preset);

            performanceTracker?.Stop(stopMsg);
        }

        /// <summary>
        /// PerformanceTracker Counter (ID 값으로 사용)
        /// </summary>
        private static uint counter = 0;

        /// <summary>
        /// PerformanceTracker ID
        /// </summary>
        private readonly uint ID;

        /// <summary>
        /// 현재 PerformanceTracker가 측정하고 있는 Preset 명칭
        /// </summary>
        private string preset = null;

        /// <summary>
        /// 로그를 모니터링 할 환경의 TRACING LEVEL
        /// </summary>
        private int tracingLevel;

        /// <summary>
        /// StopWatch를 선언하여 시간 계산을 수행
        /// </summary>
        private Stopwatch netStopWatch = new Stopwatch();

        /// <summary>
        /// Preset 시간 측정의 총합
        /// </summary>
        private double totalTime = 0.0;

        /// <summary>
        /// 시간 측정에 사용할 단위(inverseFrequncy)를 미리 계산하여 사용함 (StopWatch의 주파수 (Frequency)로 계산됨)
        /// </summary>
        private readonly double inverseFrequncy = 1000.0 / Stopwatch.Frequency;

        /// <summary>
        /// FLUX_LOG_ENABLED sets the highest level that is timed. For example, 3 enables levels 0
        /// to 3.
        /// </summary>
        private readonly string EnableLogEnvironment = Environment.GetEnvironmentVariable("FLUX_LOG_ENABLED");

        private readonly uint EnableLog = 0;

        /// <summary>
        /// PerformanceTracker의 생성자, 다수의 컴포넌트가 측정을 하기 때문에 ID값을 항상 가지고 있음
        /// </summary>
        public PerformanceTracker()
        {
            // IDs are handed out in construction order, starting at 0.
            ID = counter++;

            // If the variable is unset or not an unsigned number, TryParse leaves EnableLog at 0,
            // so only NONE passes Start's check.
            uint.TryParse(EnableLogEnvironment, out EnableLog);
        }

        /// <summary>
        /// PerformanceTracker를 Tracing Level을 사용하여 시작하게 하는 함수
        /// </summary>
        /// <param name="tracingLevel"></param>
        public void Start(TRACING_LEVEL tracingLevel)
        {
            // A level above EnableLog returns before the stopwatch starts. Record and Stop then
            // see a stopped watch and log nothing.
            if ((uint)tracingLevel > EnableLog)
            {
                return;
            }

            this.tracingLevel = (int)tracingLevel;

            totalTime = 0.0;

            //측정 시작 전 Reset
            netStopWatch.Reset();

            //모니터링 시작
            netStopWatch.Start();
        }

        /// <summary>
        /// PerformanceTracker의 현재 소요 시간과 총 소요시간이 출력되도록 하는 함수
        /// </summary>
        /// <param name="message"></param>
        public void Record(string message)
        {
            // Each Record logs the lap since the last Start or Record and adds it to the running
            // total. Ticks times 1000/Frequency gives milliseconds; for example, 25,000 ticks at a
            // frequency of 10,000,000 is 2.5 ms.
            if (((uint)tracingLevel > EnableLog) || !netStopWatch.IsRunning)
            {
                return;
            }

            //측정 중단
            netStopWatch.Stop();

            //측정한 Log를 ms로 변경 (유효 소수점 3자리를 출력함)
            var deltaTime = netStopWatch.ElapsedTicks * inverseFrequncy;

            //측정한 Log 총합 (유효 소수점 3자리를 출력함)
            totalTime += deltaTime;

            //tracingLevel 로그로 시간을 출력함
            Log.Debug("PerformanceTracker", string.Format("({0}){1} -> {2} ms / {3} ms - {4} timer", tracingLevel.ToString(), message, deltaTime.ToString("F3"), totalTime.ToString("F3"), ID));

            //다음 측정을 위해 초기화
            netStopWatch.Reset();

            //다음 측정을 위해 다시 시작
            netStopWatch.Start();
        }

        /// <summary>
        /// PerformanceTracker의 현재 소요 시간과 총 소요시간이 출력되도록 하며, Timer를 설정되지 않은 시점에서 Start / Stop이 수행된 경우 Log를 처리함
        /// </summary>
        /// <param name="message"></param>
        /// <param name="memberName"></param>
        /// <param name="sourceFilePath"></param>
        /// <param name="sourceLineNumber"></param>
        public void Stop(string message, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            // Stop does not check the level; it relies on Start never having started the watch. A
            // second Stop without a new Start also does nothing.
            if (!netStopWatch.IsRunning)
            {
                return;
            }

            //측정 중단
            netStopWatch.Stop();

            //측정한 Log를 ms로 변경 (유효 소수점 3자리를 출력함)
            var deltaTime = netStopWatch.ElapsedTicks * inverseFrequncy;

            // totalTime is above zero only if Record ran since Start. In that case the total and
            // the tracker ID are logged as well.
            if (totalTime > 0.0)
            {
                totalTime += deltaTime;
                //tracingLevel 로그로 시간을 출력함 Timer가 시작된 시간이 있다면 Timer 대비 시간 (ID로 구분)
                message = string.Format("({0}){1} -> {2} ms / {3} ms - {4} timer", tracingLevel.ToString(), message, deltaTime.ToString("F3"), totalTime.ToString("F3"), ID);
            }
            else
            {
                //tracingLevel 로그로 시간을 출력함
                message = string.Format("({0}){1} -> {2} ms", tracingLevel, message, deltaTime.ToString("F3"));
            }

            //Tick (16ms)이 넘었다면 정해진 프레임 보다 느림 화면이 굉장히 느리게 보일 수 있음
            if (netStopWatch.Elapsed.TotalMilliseconds > 16)
            {
                message += " Check!!";
            }

            Log.Debug("PerformanceTracker", message);
        }
    }
}
