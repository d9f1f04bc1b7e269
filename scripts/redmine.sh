#!/bin/sh
# Sets up and starts (start) or stops (stop) the local Redmine server that part 002 files tickets to.
# Installs nothing: it needs Debian's redmine, redmine-sqlite and ruby-webrick, and runs as root.
# The settings (address, user, project) are in scripts/redmine.env.
set -eu

HERE=$(cd "$(dirname "$0")" && pwd)
. "$HERE/redmine.env"

REDMINE_DIR=/usr/share/redmine
# The server's own Redmine instance (Debian's multi-instance layout): database, files, logs.
INSTANCE=calneren-ci
DATA=$REDMINE_DIR/instances/$INSTANCE
PIDFILE=$DATA/tmp/server.pid
export REDMINE_INSTANCE=$INSTANCE RAILS_ENV=production

answers() {
    curl -s -o /dev/null --noproxy '*' -m 5 "${REDMINE_ADDRESS%/}/projects.json"
}

setup() {
    cd "$REDMINE_DIR"
    [ -f Gemfile.local ] || echo 'gem "webrick"' > Gemfile.local
    STAMP="$REDMINE_USER $REDMINE_PASSWORD $REDMINE_USER_ID $REDMINE_PROJECT $REDMINE_PROJECT_ID $REDMINE_PROJECT_NAME"
    if [ -f "$DATA/setup.done" ] && [ "$(cat "$DATA/setup.done")" = "$STAMP" ]; then
        return
    fi
    mkdir -p "$DATA/config" "$DATA/db" "$DATA/files" "$DATA/log" "$DATA/tmp" "$DATA/public/plugin_assets"
    printf 'production:\n  adapter: sqlite3\n  database: %s/db/redmine.sqlite3\n  encoding: utf8\n' "$DATA" > "$DATA/config/database.yml"
    [ -s "$DATA/config/secret_key.txt" ] || od -An -N32 -tx1 /dev/urandom | tr -d ' \n' > "$DATA/config/secret_key.txt"
    bin/rake db:migrate < /dev/null > "$DATA/log/setup.log" 2>&1
    bin/rails runner - < /dev/null >> "$DATA/log/setup.log" 2>&1 <<'RUBY'
Redmine::DefaultData::Loader.load('en') if Redmine::DefaultData::Loader.no_data?
Setting.rest_api_enabled = '1'
u = User.find_by_login(ENV['REDMINE_USER']) || User.new
u.id = ENV['REDMINE_USER_ID'].to_i if u.new_record?
u.login = ENV['REDMINE_USER']
u.firstname = 'Test'
u.lastname = 'User'
u.mail = "#{ENV['REDMINE_USER']}@example.com"
u.password = u.password_confirmation = ENV['REDMINE_PASSWORD']
u.admin = true
u.must_change_passwd = false
u.status = User::STATUS_ACTIVE
u.save!
p = Project.find_by_identifier(ENV['REDMINE_PROJECT']) || Project.new
p.id = ENV['REDMINE_PROJECT_ID'].to_i if p.new_record?
p.identifier = ENV['REDMINE_PROJECT']
p.name = ENV['REDMINE_PROJECT_NAME']
p.is_public = true
p.trackers = Tracker.all
p.enabled_module_names = Redmine::AccessControl.available_project_modules
p.save!
manager = Role.givable.order(:position).first
unless Member.exists?(project_id: p.id, user_id: u.id)
  Member.create!(project: p, principal: u, roles: [manager])
end
puts "user #{u.id} project #{p.id}"
RUBY
    echo "$STAMP" > "$DATA/setup.done"
}

case "${1:-}" in
    start)
        if answers; then
            echo "Redmine already answers at $REDMINE_ADDRESS"
            exit 0
        fi
        setup
        cd "$REDMINE_DIR"
        rm -f "$PIDFILE"
        nohup bin/rails server -u webrick -e production -b 127.0.0.1 -p "$REDMINE_PORT" -P "$PIDFILE" \
            < /dev/null > "$DATA/log/server.log" 2>&1 &
        i=0
        until answers; do
            i=$((i + 1))
            if [ $i -gt 120 ]; then
                echo "Redmine did not answer; see $DATA/log/server.log" >&2
                exit 1
            fi
            sleep 1
        done
        echo "Redmine answers at $REDMINE_ADDRESS"
        ;;
    stop)
        if [ -f "$PIDFILE" ]; then
            kill "$(cat "$PIDFILE")" 2> /dev/null || true
            i=0
            while answers && [ $i -lt 30 ]; do
                i=$((i + 1))
                sleep 1
            done
            rm -f "$PIDFILE"
        fi
        ;;
    *)
        echo "usage: $0 start|stop" >&2
        exit 2
        ;;
esac
