/*
 * Draws an animated loading indicator: ParticleCount dots slide left to right across a strip, each
 * starting 0.3 seconds after the previous one and fading in and out as it travels, and the whole
 * set repeats forever. ModifyScene sizes the strip from radius, count and speed, and
 * InitializeScene rebuilds the dots and their storyboard from those sizes. The dots and their
 * animations are linked by names (Particle{i}, Path{i}) registered in the control's name scope,
 * which the storyboard uses to find its targets. Radius, fill and animation length follow this
 * control through bindings, while end points and start delays are fixed when the scene is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Braletor.Galrovio.Tools.Properties;

namespace Braletor.Galrovio.UI.Controls
{
    public partial class ParticleLoading : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the plain properties below, whose setters raise PropertyChanged so
        /// bindings reading them see each new value.
        /// </summary>
        private Duration _animationDuration;
        private double _sceneHeight;
        private double _sceneWidth;
        private EventTrigger _sceneTrigger;

        public int ParticleCount
        {
            get { return (int)GetValue(ParticleCountProperty); }
            set { SetValue(ParticleCountProperty, value); }
        }

        public double ParticleRadius
        {
            get { return (double)GetValue(ParticleRadiusProperty); }
            set { SetValue(ParticleRadiusProperty, value); }
        }

        /// <summary>
        /// Higher values shorten each pass, because the callback on ParticleSpeedProperty sets
        /// AnimationDuration to 1 / speed seconds.
        /// </summary>
        public double ParticleSpeed
        {
            get { return (double)GetValue(ParticleSpeedProperty); }
            set { SetValue(ParticleSpeedProperty, value); }
        }

        public ParticleLoading()
        {
            InitializeComponent();
            // ModifyScene must run first, since InitializeScene reads SceneWidth and SceneHeight
            // to place the dots and their end points.
            ModifyScene();
            InitializeScene();
        }

        /// <summary>
        /// Length of one pass of a dot; each dot's two timelines bind their Duration to this
        /// property by name, so a new value reaches them through PropertyChanged.
        /// </summary>
        public Duration AnimationDuration
        {
            get { return _animationDuration; }
            set
            {
                _animationDuration = value;
                OnPropertyChanged("AnimationDuration");
            }
        }

        public double SceneHeight
        {
            get { return _sceneHeight; }
            set
            {
                _sceneHeight = value;
                OnPropertyChanged("SceneHeight");
            }
        }

        public double SceneWidth
        {
            get { return _sceneWidth; }
            set
            {
                _sceneWidth = value;
                OnPropertyChanged("SceneWidth");
            }
        }


        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Joins two values from a multi-binding into a Point, the first as X and the second as Y,
        /// and splits a Point back into the same pair; each value must be a boxed double or the
        /// cast throws.
        /// </summary>
        class DoublePointConverter : IMultiValueConverter
        {
            public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
            {
                return new Point((double)values[0], (double)values[1]);
            }

            public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
            {
                var point = (Point)value;
                return new object[] { point.X, point.Y };
            }
        }

        /// <summary>
        /// Default 5; a change resizes the strip and rebuilds every dot and the storyboard.
        /// </summary>
        public static readonly DependencyProperty ParticleCountProperty =
            DependencyProperty.Register("ParticleCount", typeof(int), typeof(ParticleLoading),
            new PropertyMetadata(5, (o, e) =>
            {
                var me = o as ParticleLoading;
                if (me == null)
                {
                    return;
                }

                me.ModifyScene();
                me.InitializeScene();
            }));


        /// <summary>
        /// Default 5; a change only resizes the strip, and the existing dots pick up the new radius
        /// through their bindings.
        /// </summary>
        public static readonly DependencyProperty ParticleRadiusProperty =
            DependencyProperty.Register("ParticleRadius", typeof(double), typeof(ParticleLoading),
            new PropertyMetadata(5.0, (o, e) =>
            {
                var me = o as ParticleLoading;
                if (me == null)
                {
                    return;
                }
                me.ModifyScene();
            }));


        public static readonly DependencyProperty ParticleSpeedProperty =
            DependencyProperty.Register("ParticleSpeed", typeof(double), typeof(ParticleLoading),
            new PropertyMetadata(1.0, (o, e) =>
            {
                var me = o as ParticleLoading;
                if (me == null)
                {
                    return;
                }
                // Speed 2 gives 1 / 2 = 0.5 seconds per pass, and speed 0.5 gives 2 seconds; speed
                // 0 gives infinite seconds, which TimeSpan.FromSeconds rejects with an
                // OverflowException.
                var duration = System.TimeSpan.FromSeconds(1 / (double)e.NewValue);
                me.AnimationDuration = new Duration(duration);
            }));

        /// <summary>
        /// Clears the dots of an earlier build, then creates one dot per ParticleCount with a
        /// moving and a fading timeline, and starts all timelines from one storyboard on Scene's
        /// Loaded event.
        /// </summary>
        private void InitializeScene()
        {
            var timeLines = new List<Timeline>();

            var oldScope = NameScope.GetNameScope(this);
            // Walks Path0, Path1, ... until a name is missing, so it depends on earlier builds
            // having used names from 0 without gaps; freeing both names matters because
            // RegisterName below throws on a name still in use.
            for (var j = 0; oldScope.FindName(string.Format("Path{0}", j)) != null; j++)
            {
                Scene.Children.Remove((UIElement)oldScope.FindName(string.Format("Path{0}", j)));
                oldScope.UnregisterName(string.Format("Path{0}", j));
                oldScope.UnregisterName(string.Format("Particle{0}", j));
            }
            // The old storyboard targets the names just removed, so its trigger is taken off
            // before the new one is added.
            if (_sceneTrigger != null)
            {
                Scene.Triggers.Remove(_sceneTrigger);
            }

            for (var i = 0; i < ParticleCount; i++)
            {
                var scope = NameScope.GetNameScope(this);
                // Each dot starts at the left edge, vertically centred; with the default radius of
                // 5, SceneHeight is 20 and the centre is (0, 10).
                var particle = new EllipseGeometry
                {
                    Center = new Point(0, SceneHeight / 2),
                    RadiusX = ParticleRadius,
                    RadiusY = ParticleRadius,
                };
                scope.RegisterName(string.Format("Particle{0}", i), particle);

#pragma warning restore

                // Both radii follow ParticleRadius of the enclosing control, which is why a radius
                // change needs no rebuild.
                BindingOperations.SetBinding(particle, EllipseGeometry.RadiusXProperty,
                    new Binding
                    {
                        Path = new PropertyPath(ParticleRadiusProperty),
                        Mode = BindingMode.OneWay,
                        RelativeSource =
                        new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(ParticleLoading) }
                    });

                BindingOperations.SetBinding(particle, EllipseGeometry.RadiusYProperty,
                    new Binding
                    {
                        Path = new PropertyPath(ParticleRadiusProperty),
                        Mode = BindingMode.OneWay,
                        RelativeSource =
                        new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(ParticleLoading) }
                    });

                // Opacity starts at 0 so a dot stays hidden until its delayed fade-in begins.
                var path = new Path
                {
                    Data = particle,
                    Opacity = 0
                };
                scope.RegisterName(string.Format("Path{0}", i), path);

                path.SetBinding(Shape.FillProperty,
                    new Binding
                    {
                        Path = new PropertyPath(ForegroundProperty),
                        Mode = BindingMode.OneWay,
                        RelativeSource =
                        new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(ParticleLoading) }
                    });

#pragma warning disable

                // Moves the centre to the right edge over one pass, starting i * 0.3 seconds late,
                // so dot 0 starts at once and dot 4 after 1.2 seconds; the KeySpline makes the dot
                // fast at both ends of the pass and slow in the middle.
                var centerAnimation = new PointAnimationUsingKeyFrames
                {
                    BeginTime = TimeSpan.FromSeconds(i * 0.3),
                    KeyFrames = new PointKeyFrameCollection
                    {
                        new SplinePointKeyFrame (
                            new Point (SceneWidth, SceneHeight / 2),
                            KeyTime.FromPercent(1),
                            new KeySpline(new Point(0, 0.6), new Point(1, 0.4)))
                    }
                };
                // The length is bound rather than set so a later ParticleSpeed change also reaches
                // timelines that already exist.
                BindingOperations.SetBinding(
                    centerAnimation,
                    Timeline.DurationProperty,
                    new Binding
                    {
                        Path = new PropertyPath("AnimationDuration"),
                        Mode = BindingMode.OneWay,
                        RelativeSource =
                        new RelativeSource(RelativeSourceMode.FindAncestor)
                        {
                            AncestorType = typeof(ParticleLoading)
                        }
                    });


                Storyboard.SetTargetName(centerAnimation, string.Format("Particle{0}", i));
                Storyboard.SetTargetProperty(centerAnimation, new PropertyPath("Center"));

                timeLines.Add(centerAnimation);

                // Fades in over the first 20% of the pass, holds until 80% and fades out by the
                // end; with a 1-second pass that is 0.2 s in, 0.6 s visible, 0.2 s out, and the
                // shared delay keeps fade and movement in step.
                var opacityAnimation = new DoubleAnimationUsingKeyFrames
                {
                    BeginTime = TimeSpan.FromSeconds(i * 0.3),
                    KeyFrames = new DoubleKeyFrameCollection
                    {
                        new SplineDoubleKeyFrame(
                            1,
                            KeyTime.FromPercent(0.2),
                            new KeySpline(new Point(0, 1), new Point(0.7, 1))),
                        new LinearDoubleKeyFrame(1, KeyTime.FromPercent(0.8)),
                        new SplineDoubleKeyFrame(
                            0,
                            KeyTime.FromPercent(1),
                            new KeySpline(new Point(0.7, 1), new Point(1, 1)))
                    }
                };
                BindingOperations.SetBinding(
                    opacityAnimation,
                    Timeline.DurationProperty,
                    new Binding
                    {
                        Path = new PropertyPath("AnimationDuration"),
                        Mode = BindingMode.OneWay,
                        RelativeSource =
                        new RelativeSource(RelativeSourceMode.FindAncestor)
                        {
                            AncestorType = typeof(ParticleLoading)
                        }
                    });
                Storyboard.SetTargetName(opacityAnimation, string.Format("Path{0}", i));
                Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath("Opacity"));

                timeLines.Add(opacityAnimation);

                Scene.Children.Add(path);
            }

            // The trigger is kept in _sceneTrigger so the next build can remove it.
            Scene.Triggers.Add(_sceneTrigger = new EventTrigger
            {
                RoutedEvent = LoadedEvent,
                Actions =
                {
                    new BeginStoryboard
                    {
                        Storyboard =
                            new Storyboard
                            {
                                Children = new TimelineCollection (timeLines),
                                RepeatBehavior = RepeatBehavior.Forever
                            }
                    }
                }
            });
        }

        private void ModifyScene()
        {
            // Defaults (radius 5, count 5, speed 1) give a width of 5 * 5 * 12 / 1 = 300 and a
            // height of 5 * 4 = 20; a speed of 0 makes the width infinite.
            SceneWidth = ParticleRadius * ParticleCount * 12 / ParticleSpeed;
            SceneHeight = ParticleRadius * 4;
        }
    }
}
